using System;

namespace BrataRen.Framework
{
    public static class TimeUtils
    {
        private static readonly DateTime k_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The current time in whole seconds since 1970-01-01 UTC.
        /// </summary>
        public static long GetTime()
        {
            return (long)(DateTime.UtcNow - k_epoch).TotalSeconds;
        }
    }
}
