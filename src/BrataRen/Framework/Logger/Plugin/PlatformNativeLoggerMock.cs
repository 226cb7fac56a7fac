/*
 * Ignores every entry; the factory returns it on platforms other than Android.
 */
namespace BrataRen.Framework.Logger.Plugin
{
    public class PlatformNativeLoggerMock : IPlugin
    {
        public void Write(LogFormatter i_logFormatter)
        {
        }
    }
}
