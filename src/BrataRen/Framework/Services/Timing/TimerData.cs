using System;

namespace BrataRen.Framework.Services.Timing
{
    /// <summary>
    /// One countdown, measured against the server clock of the TimerManager that owns it. A
    /// stopped timer keeps the time it had left when it was stopped.
    /// </summary>
    public class TimerData
    {
        private readonly TimerManager manager;
        private readonly DateTime endTime;
        private long? stoppedRemaining;

        public string Id { get; private set; }

        public long Duration { get; private set; }

        internal TimerData(TimerManager i_manager, string i_id, long i_durationSeconds)
        {
            manager = i_manager;
            Id = i_id;
            Duration = i_durationSeconds;
            endTime = manager.ServerNow.AddSeconds(i_durationSeconds);
        }

        /// <summary>
        /// Whole seconds left, rounded up, never below 0.
        /// </summary>
        public long RemainingTime
        {
            get
            {
                if (stoppedRemaining.HasValue)
                {
                    return stoppedRemaining.Value;
                }
                double seconds = (endTime - manager.ServerNow).TotalSeconds;
                return seconds > 0 ? (long)Math.Ceiling(seconds) : 0;
            }
        }

        public EnumTimerStatus Status
        {
            get
            {
                if (stoppedRemaining.HasValue)
                {
                    return EnumTimerStatus.STOPPED;
                }
                return RemainingTime > 0 ? EnumTimerStatus.RUNNING : EnumTimerStatus.EXPIRED;
            }
        }

        /// <summary>
        /// The share of the duration still left, from 1 at the start to 0 at the end; a timer of
        /// no duration has none left.
        /// </summary>
        public double GetRemainingTimePercentage()
        {
            return Duration > 0 ? (double)RemainingTime / Duration : 0;
        }

        internal void Stop()
        {
            if (!stoppedRemaining.HasValue)
            {
                stoppedRemaining = RemainingTime;
            }
        }
    }
}
