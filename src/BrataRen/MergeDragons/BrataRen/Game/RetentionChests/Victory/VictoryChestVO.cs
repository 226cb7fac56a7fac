using System;

namespace BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory
{
    /// <summary>
    /// One slot of the victory chest inventory: the chest in it (k_Empty for none) and when its
    /// unlock timer started. The unlock time comes from the chest's object definition.
    /// </summary>
    public class VictoryChestVO
    {
        public const string k_Empty = "";

        public string m_chestPrefabName = k_Empty;
        public DateTime m_timeUnlockStarted;
        public bool m_hasStartedUnlocking;

        public TimeSpan TimeToUnlockFromDefinition()
        {
            return TimeSpan.FromSeconds(MatchObjectDefinition.Definitions[m_chestPrefabName].TimedUnlockSeconds);
        }

        /// <summary>
        /// Seconds left until the chest opens, never below 0; the full time while it has not started.
        /// </summary>
        public int TimeToUnlockInSeconds()
        {
            if (!m_hasStartedUnlocking)
            {
                return (int)TimeToUnlockFromDefinition().TotalSeconds;
            }
            TimeSpan left = m_timeUnlockStarted + TimeToUnlockFromDefinition() - DateTime.Now;
            return Math.Max(0, (int)Math.Ceiling(left.TotalSeconds));
        }

        public bool IsReady()
        {
            return m_chestPrefabName != k_Empty && m_hasStartedUnlocking && TimeToUnlockInSeconds() == 0;
        }

        public bool IsUnlocking()
        {
            return m_hasStartedUnlocking && !IsReady();
        }

        public void StartUnlocking()
        {
            m_timeUnlockStarted = DateTime.Now;
            m_hasStartedUnlocking = true;
        }

        public void SetEmpty()
        {
            m_chestPrefabName = k_Empty;
            m_hasStartedUnlocking = false;
        }

        public SaveData_VictoryChest ToSaveData()
        {
            SaveData_VictoryChest data = new SaveData_VictoryChest();
            data.m_chestPrefabName = m_chestPrefabName;
            data.m_timeUnlockStarted = m_timeUnlockStarted;
            data.m_hasStartedUnlocking = m_hasStartedUnlocking;
            return data;
        }
    }
}
