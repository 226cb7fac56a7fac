namespace BrataRen.Framework.Services.GameBackend
{
    /// <summary>
    /// Events the game backend service sends to its listeners.
    /// </summary>
    public enum GameBackendServiceEvent
    {
        AUTHENTICATION_SUCCESS,
        AUTHENTICATION_ERROR
    }
}
