/// <summary>
/// The player's settings: sound, music, tutorial, child mode, tap confirm and the language.
/// </summary>
public class SaveData_Settings
{
    const string k_saveFileName = "_Settings";

    public static string SaveFileName { get { return k_saveFileName + ".txt"; } }

    public const int Format = 1;

    public bool m_soundOn = true;
    public bool m_musicOn = true;
    public bool m_tutorialOn = true;
    public bool m_childModeOn;
    public bool m_tapConfirmOn;
    public string m_language = string.Empty;

    public SaveData_Settings()
    {
    }

    public SaveData_Settings( ES2Reader r )
    {
        Read( r );
    }

    public void Write( ES2Writer w )
    {
        w.Write( Format );
        w.Write( m_soundOn );
        w.Write( m_musicOn );
        w.Write( m_tutorialOn );
        w.Write( m_childModeOn );
        w.Write( m_tapConfirmOn );
        w.Write( m_language );
    }

    public void Read( ES2Reader r )
    {
        // A format below 1 reads nothing further and leaves the defaults.
        if( r.Read<int>() >= 1 )
        {
            m_soundOn = r.Read<bool>();
            m_musicOn = r.Read<bool>();
            m_tutorialOn = r.Read<bool>();
            m_childModeOn = r.Read<bool>();
            m_tapConfirmOn = r.Read<bool>();
            m_language = r.Read<string>();
        }
    }
}
