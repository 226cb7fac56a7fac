using UnityEngine;

/// <summary>
/// The music, which plays while the player has music on.
/// </summary>
public class MusicManager : Singleton<MusicManager>
{
    private bool m_musicOn = true;
    private AudioSource m_source;

    public bool IsMusicOn
    {
        get { return m_musicOn; }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_source = gameObject.AddComponent<AudioSource>();
        m_source.loop = true;
    }

    public void MusicToggled(bool musicOn)
    {
        m_musicOn = musicOn;
        m_source.mute = !musicOn;
    }
}
