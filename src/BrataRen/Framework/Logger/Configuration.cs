using System;

namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// Holds Log system configuration that affects logging behavior.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Specify log format manually. It will be inserted in Log Formatter at {0}. 
        /// This will remove "[" and "]" signs before and after category name and it will not write it automatically.
        /// </summary>
        /// 
        /// <example>
        /// The example Log Format: "{0} - Another Log String"
        /// </example>
        public bool formatCategoryManually = false;

        /// <summary>
        /// Sets whether log should write timestamp or not with associated LogFormat
        /// </summary>
        /// 
        /// <example>
        /// The example Log Format: "Log String with Timestamp"
        /// </example>
        public bool timestamp = true;

        /// <summary>
        /// Log timestamp format *MUST* include a comma (:0) to see the right result.
        /// </summary>
        /// 
        /// <example>
        /// Example Format Style (with automatically inserted timestamp): "{0:yyyy-MM-dd hh:mm:ss.fff} - Log String with a timestamp" 
        /// </example>
        public string timestampFormat = "[{0:yyyy-MM-dd HH:mm:ss}]";

        /// <summary>
        /// Sets whether logging system enabled at application instance.
        /// If set to false log system will be no longer available and performance dropping will be minimum.
        /// </summary>
        /// 
        /// <example>
        /// Way to set enabled to false: "configuration.enabled = false;"
        /// </example>
        public bool enabled = true;
    }
}
