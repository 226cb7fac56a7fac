using System;

namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// Holds a single log entry and builds its final message text.
    /// </summary>
    public class LogFormatter
    {
        /// <summary>
        /// Holds one log entry; BuildMessage reads the shared Configuration when it runs, not when
        /// the entry is created.
        /// </summary>
        public LogFormatter(Configuration i_configuration, DateTime i_timestamp, LogLevel i_logLevel, Category i_category, string i_message, string i_color = null)
        {
            configuration = i_configuration;
            timestamp = i_timestamp;
            logLevel = i_logLevel;
            category = i_category;
            message = i_message;
            color = i_color;
        }

        public Configuration configuration { get; internal set; }

        public DateTime timestamp { get; internal set; }

        public LogLevel logLevel { get; internal set; }

        public Category category { get; internal set; }

        public string message { get; internal set; }

        public string color { get; internal set; }

        /// <summary>
        /// Whether logging is enabled and the category accepts this entry's log level.
        /// </summary>
        public bool isEnabled
        {
            // The global switch is checked first, so a disabled configuration never consults the
            // category.
            get { return configuration.enabled && category.IsEnabled(logLevel); }
        }

        /// <summary>
        /// Builds the message with level, category, timestamp and optional color.
        /// </summary>
        public string BuildMessage()
        {
            string result = string.Empty;

            if (!configuration.formatCategoryManually)
            {
                result = "[" + category.GetName() + "] ";
            }

            // custom entries are shown with the debug level name
            string levelName = logLevel != LogLevel.Custom ? logLevel.ToString() : LogLevel.Debug.ToString();
            // Example result with defaults: "[FW] [2024-01-02 03:04:05] [Info] [net] hello". The
            // category prefix is left out when formatCategoryManually is set.
            result = "[" + levelName + "] " + result + message;

            if (configuration.timestamp)
            {
                // timestampFormat must contain a {0} placeholder, otherwise string.Format drops
                // the time or throws.
                result = string.Format(configuration.timestampFormat, timestamp) + " " + result;
            }

            result = "[FW] " + result;

            // The color tag wraps the whole line and only applies to Custom entries.
            if (logLevel == LogLevel.Custom && !string.IsNullOrEmpty(color))
            {
                result = "<color=" + color + ">" + result + "</color>";
            }

            return result;
        }
    }
}
