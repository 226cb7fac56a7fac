using System.Collections.Generic;

namespace BrataRen.Framework.Logger.Plugin
{
    /// <summary>
    /// Collects enabled entries so tests can inspect what was written.
    /// </summary>
    public class TestPlugin : IPlugin
    {
        private List<LogFormatter> stack = new List<LogFormatter>();

        /*
         * @brief: TestPlugin, Write implementation that keeps enabled entries
         */
        public void Write(LogFormatter i_logFormatter)
        {
            if (!i_logFormatter.isEnabled)
            {
                return;
            }

            stack.Add(i_logFormatter);
        }

        /*
         * @brief: Get the last written entry, or null if there is none
         */
        public LogFormatter Pop()
        {
            // Returns the newest entry without removing it.
            LogFormatter last = null;
            if (stack.Count > 0)
            {
                last = stack[stack.Count - 1];
            }

            return last;
        }

        public void Clear()
        {
            stack.Clear();
        }
    }
}
