/// <summary>
/// Developer switches. All are off in a shipped build.
/// </summary>
public static class DEBUG
{
    /// <summary>Lets data-loading exceptions escape instead of being reported.</summary>
    public const bool AllowCrashIntoDataLoading = false;
    /// <summary>Extra checks on data files while parsing.</summary>
    public const bool CheckErrors_ThisIsASlowOperation = false;
    /// <summary>Ignores OnApplicationPause while running in the editor.</summary>
    public const bool SkipApplicationPauseEventInEditor = false;
    /// <summary>Shows the camera coordinates label in a level.</summary>
    public const bool CameraDebugCoordsEnabled = false;
    /// <summary>Shows the camera state label in a level.</summary>
    public const bool CameraDebugStateEnabled = false;
}
