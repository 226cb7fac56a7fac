using UnityEngine;

/// <summary>
/// A component that a scene holds once. Instance gives the one in the scene, and when there is
/// none it makes one: a GameObject named after the type with the component on it, as a scene
/// that lacks the object would need. Exists asks without making one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }
            if (s_instance == null)
            {
                // The object is made inactive and woken once it is the instance, so that its
                // Awake, and anything that Awake calls, already finds it here.
                GameObject obj = new GameObject(typeof(T).Name);
                obj.SetActive(false);
                s_instance = obj.AddComponent<T>();
                obj.SetActive(true);
            }
            return s_instance;
        }
    }

    public static bool Exists
    {
        get { return s_instance != null || FindObjectOfType<T>() != null; }
    }
}
