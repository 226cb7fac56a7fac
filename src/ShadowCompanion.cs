/*
 * Shows or hides its own game object when asked.
 */
using UnityEngine;

public class ShadowCompanion : MonoBehaviour 
{
    void Start()
    {
    }

    public void TurnOffShadow()
    {
        gameObject.SetActive(false);
    }

    public void TurnOnShadow()
    {
        gameObject.SetActive(true);
    }
}
