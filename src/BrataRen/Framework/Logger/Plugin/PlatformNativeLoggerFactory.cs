namespace BrataRen.Framework.Logger.Plugin
{
    public static class PlatformNativeLoggerFactory
    {
        /*
         * @brief: Create the native logger backend for the current platform
         */
        public static IPlugin Create()
        {
            // Always returns the no-op backend, so native output is discarded on every platform.
            return new PlatformNativeLoggerMock();
        }
    }
}
