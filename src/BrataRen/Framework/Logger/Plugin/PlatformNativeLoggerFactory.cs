namespace BrataRen.Framework.Logger.Plugin
{
    public static class PlatformNativeLoggerFactory
    {
        /*
         * @brief: Create the native logger backend for the current platform
         */
        public static IPlugin Create()
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                return new PlatformNativeLoggerAndroid();
            }
            return new PlatformNativeLoggerMock();
        }
    }
}
