using I2.Loc;

/// <summary>
/// The language the player picks in the settings: it becomes I2's current language and is kept
/// with the settings save.
/// </summary>
public static class LanguageManager
{
    public static void PlayerSelectedNewLanguage( string language )
    {
        if( language == LocalizationManager.CurrentLanguage ) { return; }

        LocalizationManager.CurrentLanguage = language;
        SaveLoad.SaveSettings();
    }
}
