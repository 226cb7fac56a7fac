using UnityEngine;

/// <summary>
/// The build's version, as the player sees it and as the store and the cloud save compare it,
/// and its build number.
/// </summary>
public static class AppSettings
{
    public const int buildNumber = 1;

    public static string version
    {
        get { return Application.version; }
    }
}
