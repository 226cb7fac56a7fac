/// <summary>
/// The developer console. The HUD's console button asks for it through ShowConsoleButtonPressed.
/// </summary>
public static class DeveloperConsole
{
    public static bool ShowConsoleButtonPressed;
}
