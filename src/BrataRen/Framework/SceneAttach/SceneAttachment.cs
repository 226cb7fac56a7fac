using System.Collections;
using UnityEngine;
using BrataRen.Framework.CoroutineController;

namespace BrataRen.Framework.SceneAttach
{
    /// <summary>
    /// A scene object that survives scene loads and runs coroutines for plain classes. It is
    /// created on first use, and again if it was destroyed.
    /// </summary>
    public class SceneAttachment : MonoBehaviour, ICoroutineController
    {
        private static SceneAttachment instance;

        public static SceneAttachment Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("SceneAttachment");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<SceneAttachment>();
                }
                return instance;
            }
        }

        public static Coroutine AttachCoroutine(IEnumerator i_routine)
        {
            return Instance.StartCoroutine(i_routine);
        }
    }
}
