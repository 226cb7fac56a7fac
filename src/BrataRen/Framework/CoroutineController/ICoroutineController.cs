using System.Collections;
using UnityEngine;

namespace BrataRen.Framework.CoroutineController
{
    /// <summary>
    /// Something in the scene that runs coroutines for code that is not a MonoBehaviour.
    /// </summary>
    public interface ICoroutineController
    {
        Coroutine StartCoroutine(IEnumerator routine);
    }
}
