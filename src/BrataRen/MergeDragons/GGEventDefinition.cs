using System;
using System.Collections.Generic;
using I2.Loc;
using Newtonsoft.Json.Linq;
using BrataRen.Framework.Services.GameBackend.LiveEvent;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// A live event as the backend describes it. The event's custom data is a JSON object naming the
    /// event level ("levelId") and the event currency's object ("resourceId"). Each reward tier is
    /// reached at its threshold of collected currency; thresholds rise tier by tier. Times are
    /// measured on the server's clock.
    /// </summary>
    public class GGEventDefinition
    {
        public enum EventState
        {
            Countdown,
            Live,
            Finished,
        }

        private string m_name;
        private string m_levelId;
        private string m_resourceId;
        private long m_startTimestamp;
        private long m_endTimestamp;
        private string[] m_rewardIds;
        private int[] m_thresholds;

        public GGEventDefinition(LiveEventRO i_liveEventRO)
        {
            m_name = i_liveEventRO.Name;
            m_startTimestamp = i_liveEventRO.StartDateTimestamp;
            m_endTimestamp = i_liveEventRO.EndDateTimestamp;

            JObject customData = string.IsNullOrEmpty(i_liveEventRO.CustomData) ? new JObject() : JObject.Parse(i_liveEventRO.CustomData);
            m_levelId = (string)customData["levelId"];
            m_resourceId = (string)customData["resourceId"];

            int numTiers = i_liveEventRO.RewardData.Tiers.Count;
            m_rewardIds = new string[numTiers];
            m_thresholds = new int[numTiers];
            for (int i = 0; i < numTiers; i++)
            {
                m_rewardIds[i] = i_liveEventRO.RewardData.Tiers[i].RewardObjectID;
                m_thresholds[i] = i_liveEventRO.RewardData.Tiers[i].Tier;
            }
        }

        public string GetEventName()
        {
            return m_name;
        }

        public string GetLevelId()
        {
            return m_levelId;
        }

        public string GetResourceId()
        {
            return m_resourceId;
        }

        public string[] GetRewardsIds()
        {
            return m_rewardIds;
        }

        public int[] GetRewardTierSegments()
        {
            return m_thresholds;
        }

        public int GetMaxLevel()
        {
            return m_thresholds.Length;
        }

        public GGEventRewardTier GetRewardTierAtIndex(int i_index)
        {
            return new GGEventRewardTier(i_index, m_rewardIds[i_index]);
        }

        /// <summary>
        /// The tiers crossed going from one level to a higher one: from 1 to 3 gives tiers 1 and 2.
        /// </summary>
        public List<GGEventRewardTier> GetRewardTiersBetween(int i_fromLevel, int i_toLevel)
        {
            List<GGEventRewardTier> tiers = new List<GGEventRewardTier>();
            for (int i = i_fromLevel; i < i_toLevel; i++)
            {
                tiers.Add(GetRewardTierAtIndex(i));
            }
            return tiers;
        }

        /// <summary>
        /// With thresholds {10, 25, 50} and 30 points: level 2, 5 of 25 points into the third tier.
        /// </summary>
        public GGEventProgress GetEventProgress(int i_points)
        {
            GGEventProgress progress = new GGEventProgress();
            while (progress.level < m_thresholds.Length && i_points >= m_thresholds[progress.level])
            {
                progress.level++;
            }

            // At the last level the last tier is reported, full.
            int tier = Math.Min(progress.level, m_thresholds.Length - 1);
            if (tier < 0)
            {
                return progress;
            }
            int tierStart = tier == 0 ? 0 : m_thresholds[tier - 1];
            progress.rewardId = m_rewardIds[tier];
            progress.pointsInCurrentTier = m_thresholds[tier] - tierStart;
            progress.progressInCurrentTier = Math.Min(i_points, m_thresholds[tier]) - tierStart;
            return progress;
        }

        public EventState GetEventState()
        {
            DateTime now = ServerNow();
            if (now < FromUnixSeconds(m_startTimestamp))
            {
                return EventState.Countdown;
            }
            return now < FromUnixSeconds(m_endTimestamp) ? EventState.Live : EventState.Finished;
        }

        public TimeSpan GetTimeUntilEventStarts()
        {
            return FromUnixSeconds(m_startTimestamp) - ServerNow();
        }

        public TimeSpan GetTimeUntilEventEnds()
        {
            return FromUnixSeconds(m_endTimestamp) - ServerNow();
        }

        private static DateTime ServerNow()
        {
            return DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
        }

        private static DateTime FromUnixSeconds(long i_seconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(i_seconds);
        }

        /// <summary>
        /// Hours (days folded in), minutes and seconds as "26:05:09"; a negative span shows as zero.
        /// </summary>
        public static string FormatTimeSpan(TimeSpan i_timeSpan)
        {
            if (i_timeSpan.Ticks < 0)
            {
                i_timeSpan = TimeSpan.Zero;
            }
            return string.Format("{0:00}:{1:00}:{2:00}", (long)i_timeSpan.TotalHours, i_timeSpan.Minutes, i_timeSpan.Seconds);
        }

        /// <summary>
        /// The largest unit present and the ones below it, days folded into hours; a negative span
        /// shows as zero seconds.
        /// </summary>
        public static string FormatTimeSpanWithUnits(TimeSpan i_timeSpan)
        {
            if (i_timeSpan.Ticks < 0)
            {
                return string.Format(ScriptLocalization.Script.Time_Second_Unit, 0);
            }
            string seconds = string.Format(ScriptLocalization.Script.Time_Second_Unit, i_timeSpan.Seconds);
            if (i_timeSpan.TotalMinutes < 1)
            {
                return seconds;
            }
            string minutes = string.Format(ScriptLocalization.Script.Time_Minute_Unit, i_timeSpan.Minutes) + " " + seconds;
            if (i_timeSpan.TotalHours < 1)
            {
                return minutes;
            }
            return string.Format(ScriptLocalization.Script.Time_Hour_Unit, (long)i_timeSpan.TotalHours) + " " + minutes;
        }
    }
}
