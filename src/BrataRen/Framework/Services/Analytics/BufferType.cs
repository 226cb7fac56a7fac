namespace BrataRen.Framework.Services.Analytics
{
    /// <summary>
    /// How the analytics events are queued before they are sent.
    /// </summary>
    public enum BufferType
    {
        SYNC,
        ASYNC
    }
}
