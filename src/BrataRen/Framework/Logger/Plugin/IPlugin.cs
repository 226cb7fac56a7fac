namespace BrataRen.Framework.Logger.Plugin
{
    /// <summary>
    /// A log output; every entry a writer logs is handed to Write.
    /// </summary>
    public interface IPlugin
    {
        void Write(LogFormatter i_logFormatter);
    }
}
