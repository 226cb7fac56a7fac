/// <summary>
/// The switches that the developer console's test commands turn on; all are off in play.
/// </summary>
public static class ConsoleCommands
{
    /// <summary>While on, Game reads the Android back button as pressed.</summary>
    public static bool TEST_SimulateAndroidBackButtonPress;

    /// <summary>While on, every map marker with a challenge offers the challenge.</summary>
    public static bool TEST_CHALLENGES_MODE_ENABLED;
}
