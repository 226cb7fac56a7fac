/*
 * Sends log entries to a native backend that the platform factory picks once, in the constructor.
 * Entries are dropped when logging is off globally or their category has their level disabled.
 */
namespace BrataRen.Framework.Logger.Plugin
{
    public class PlatformNativeLoggerPlugin : IPlugin
    {
        private IPlugin platformBackend;

        public PlatformNativeLoggerPlugin()
        {
            platformBackend = PlatformNativeLoggerFactory.Create();
        }

        /*
         * @brief: PlatformNativeLoggerPlugin, Write implementation
         */
        public void Write(LogFormatter i_logFormatter)
        {
            if (!i_logFormatter.isEnabled)
            {
                return;
            }

            platformBackend.Write(i_logFormatter);
        }
    }
}
