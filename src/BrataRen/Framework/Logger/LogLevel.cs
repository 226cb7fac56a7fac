namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// Levels of a log entry, from the most verbose to the most severe; Custom entries carry their own color.
    /// </summary>
    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Warning,
        Critical,
        Fatal,
        Custom
    }
}
