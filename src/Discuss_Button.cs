using UnityEngine;

/// <summary>
/// The HUD's discussion button; the level's win screen hides its container.
/// </summary>
public class Discuss_Button : Singleton<Discuss_Button>
{
    public GameObject ButtonContainerObj;
}
