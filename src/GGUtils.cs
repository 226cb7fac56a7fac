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
