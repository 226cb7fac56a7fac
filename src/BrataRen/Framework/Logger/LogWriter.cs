using System;
using BrataRen.Framework.Logger.Plugin;

namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// Binds one category to the shared plugin and configuration. It does no level filtering of its
    /// own; every call is handed to the plugin.
    /// </summary>
    public class LogWriter
    {
        private readonly Category  category;
        private readonly IPlugin   plugin;
        private readonly Configuration configuration;

        public LogWriter(Category category, IPlugin plugin, Configuration configuration)
        {
            this.category      = category;
            this.plugin        = plugin;
            this.configuration = configuration;
        }

        /// <summary>
        /// Logs the specified message with this category.
        /// </summary>
        /// <param name="i_logLevel">log level enumeration to compare this entry against the active log filter rule.</param>
        /// <param name="i_message">log message</param>
        public void Log(LogLevel i_logLevel, string i_message, string i_color = null)
        {
            // The timestamp is local time taken when Log is called. A null color is passed through
            // unchanged.
            plugin.Write(new LogFormatter(configuration, DateTime.Now, i_logLevel, category, i_message, i_color));
        }

        /// <summary>
        /// Log the specified message as debug.
        /// </summary>
        /// <param name="i_message">log message</param>
        public void Debug(string i_message)
        {
            Log(LogLevel.Debug, i_message);
        }

        /// <summary>
        /// Log the specified message as verbose.
        /// </summary>
        /// <param name="i_message">log message</param>
        public void Verbose(string i_message)
        {
            Log(LogLevel.Verbose, i_message);
        }

        /// <summary>
        /// Log the specified message as info.
        /// </summary>
        /// <param name="i_message">log message</param>

        public void Info(string i_message)
        {
            Log(LogLevel.Info, i_message);
        }

        /// <summary>
        /// Log the specified message as warning.
        /// </summary>
        /// <param name="i_message">log message</param>
        public void Warning(string i_message)
        {
            Log(LogLevel.Warning, i_message);
        }

        /// <summary>
        /// Log the specified message as critical.
        /// </summary>
        /// <param name="i_message">log message</param>
        public void Critical(string i_message)
        {
            Log(LogLevel.Critical, i_message);
        }

        /// <summary>
        /// Log the specified message as fatal.
        /// </summary>
        /// <param name="i_message">log message</param>
        public void Fatal(string i_message)
        {
            Log(LogLevel.Fatal, i_message);
        }
    }
}
