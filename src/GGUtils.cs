using UnityEngine;

public static class GGUtils
{
    /// <summary>
    /// Adds the frame-rate counter to the scene, once; it survives scene loads.
    /// </summary>
    public static void CreateFPSCounter()
    {
        if (Object.FindObjectOfType<FPSCounter>() != null)
        {
            return;
        }
        GameObject go = new GameObject("FPSCounter");
        Object.DontDestroyOnLoad(go);
        go.AddComponent<FPSCounter>();
    }

    /// <summary>
    /// Compares dotted versions part by part as numbers: below zero when a is older, zero when equal,
    /// above zero when a is newer. A missing part counts as 0.
    /// </summary>
    public static int CompareAppVersions(string a, string b)
    {
        string[] partsA = a.Split('.');
        string[] partsB = b.Split('.');
        for (int i = 0; i < Mathf.Max(partsA.Length, partsB.Length); i++)
        {
            int numberA = i < partsA.Length ? int.Parse(partsA[i]) : 0;
            int numberB = i < partsB.Length ? int.Parse(partsB[i]) : 0;
            if (numberA != numberB)
            {
                return numberA.CompareTo(numberB);
            }
        }
        return 0;
    }

    public static void OpenMergeDragonsStorePage()
    {
        Application.OpenURL(BrataRen.MergeDragons.BrataRen.Game.Version.GGAppVersionConsts.GOOGLE_PLAY_LINK);
    }

    /// <summary>
    /// Measures the frame rate over each half second.
    /// </summary>
    public class FPSCounter : MonoBehaviour
    {
        private const float k_interval = 0.5f;

        public float m_fps;

        private int m_frames;
        private float m_elapsed;

        private void Update()
        {
            m_frames++;
            m_elapsed += Time.deltaTime;
            if (m_elapsed >= k_interval)
            {
                m_fps = m_frames / m_elapsed;
                m_frames = 0;
                m_elapsed = 0f;
            }
        }
    }
}
