namespace BrataRen.Framework.Services.Analytics
{
    /// <summary>
    /// Which analytics environment the events are reported to.
    /// </summary>
    public enum Environment
    {
        Sandbox,
        Production
    }
}
