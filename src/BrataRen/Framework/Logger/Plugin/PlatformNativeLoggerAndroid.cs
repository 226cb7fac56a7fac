/*
 * Writes log entries to the Android system log by calling static methods of android.util.Log
 * through Unity's Java bridge. The method is picked from the entry's level, and the category name
 * is passed as the tag. The shared configuration is changed while the message is built and
 * restored afterwards.
 */
using UnityEngine;

namespace BrataRen.Framework.Logger.Plugin
{
    public class PlatformNativeLoggerAndroid : IPlugin
    {
        private readonly AndroidJavaClass pluginClass;

        public PlatformNativeLoggerAndroid()
        {
            pluginClass = new AndroidJavaClass("android.util.Log");
        }

        ~PlatformNativeLoggerAndroid()
        {
            // Releases the Java class reference when the object is finalized.
            pluginClass.Dispose();
        }

        /*
         * @brief: PlatformNativeLoggerAndroid, Write implementation through android.util.Log
         */
        public void Write(LogFormatter i_logFormatter)
        {
            // the category is passed as the tag, so it is always written in the message too
            bool formatCategoryManually = i_logFormatter.configuration.formatCategoryManually;
            // The configuration object is shared with other writers, so the flag is forced off
            // only for this BuildMessage call and set back after the native call.
            i_logFormatter.configuration.formatCategoryManually = false;

            string method;
            // Debug and Custom fall to the default and map to "d"; Critical maps to "e".
            switch (i_logFormatter.logLevel)
            {
                case LogLevel.Verbose:
                    method = "v";
                    break;
                case LogLevel.Info:
                    method = "i";
                    break;
                case LogLevel.Warning:
                    method = "w";
                    break;
                case LogLevel.Critical:
                    method = "e";
                    break;
                case LogLevel.Fatal:
                    method = "wtf";
                    break;
                default:
                    method = "d";
                    break;
            }

            // The int type argument matches the return type of the Log methods; the arguments are
            // the tag and the built message.
            pluginClass.CallStatic<int>(method, i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());

            i_logFormatter.configuration.formatCategoryManually = formatCategoryManually;
        }
    }
}
