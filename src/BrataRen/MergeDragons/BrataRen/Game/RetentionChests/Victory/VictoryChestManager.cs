/*
 * Keeps a static three-slot inventory of victory chests and tracks which of them is unlocking. An
 * awarded chest fills the first empty slot. OnLoad and OnSave move the slots to and from player
 * save data, copying fields into the existing slot objects by index. Most changes raise
 * UpdatedChests, and CollectChest also saves player data straight away. The class also picks a
 * reward tier from the home area's healed land and formats time spans with localized units.
 */
using System;
using UnityEngine;
using I2.Loc;

namespace BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory
{
    public class VictoryChestManager
    {
        /// <summary>
        /// Starts with an empty delegate so that invoking it with no subscribers does not throw a
        /// NullReferenceException.
        /// </summary>
        public static event Action UpdatedChests = () => { };

        /// <summary>
        /// Inclusive upper bounds for the tiers: healed land 0–199 gives tier 0, 200–374 gives tier
        /// 1, and 375 or more gives tier 2.
        /// </summary>
        private static int[] CHEST_THRESHOLDS = new[] { 199, 374 };

        /// <summary>
        /// Slots are never null; an empty slot is one whose prefab name equals
        /// VictoryChestVO.k_Empty.
        /// </summary>
        public static VictoryChestVO[] chestsInventory = new VictoryChestVO[]
        {
            new VictoryChestVO(),
            new VictoryChestVO(),
            new VictoryChestVO()
        };

        public static int chestCount = 3;

        public static bool FeatureIsActive()
        {
            return MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED;
        }

        public static void DeleteChestsInventory()
        {
            // Replaces the array with three new empty slots instead of clearing the old ones in
            // place, and raises no UpdatedChests.
            chestsInventory = new[]
            {
                new VictoryChestVO(),
                new VictoryChestVO(),
                new VictoryChestVO()
            };
        }

        public static int GetCurrentTierIndex()
        {
            // Falls back to tier 0 when the home level has no stats. For example, healed land of
            // 250 fails the first check (250 > 199) and passes the second (250 ≤ 374), so it
            // returns 1.
            if (LevelDataManager.LevelData["Level_Home"].HomeStats != null)
            {
                var healedLandAmount = LevelDataManager.LevelData["Level_Home"].HomeStats.m_healedLand;

                if (healedLandAmount <= CHEST_THRESHOLDS[0])
                {
                    return 0;
                }

                if (healedLandAmount <= CHEST_THRESHOLDS[1])
                {
                    return 1;
                }

                return 2;
            }
            return 0;
        }

        public static void AddNewChestToInventory(string prefabName)
        {
            if (IsThereFreeSpace())
            {
                // Sent before the slot is filled, so the reported count does not include the new
                // chest; with two slots occupied it reports 2.
                GGAnalyticsHelper.SendRewardChestEvent("victory", "received", prefabName, NumberOfOccupiedSlots());

                foreach (var locked in chestsInventory)
                {
                    if (locked.m_chestPrefabName == VictoryChestVO.k_Empty)
                    {
                        locked.m_chestPrefabName = prefabName;
                        locked.m_timeUnlockStarted = DateTime.Now;
                        // A received chest does not begin unlocking here; the unlocking flag stays
                        // false until StartUnlocking runs on the slot.
                        locked.m_hasStartedUnlocking = false;
                        UpdatedChests();
                        
                        Debug.Log("[BRATAREN] Victory Chest: Added chest");
                        // Stops after the first empty slot, so each call places exactly one chest.
                        break;
                    }
                }
            }
            else
            {
                GuiManager.ErrorMessage("Tried to add victory chest to inventory but it's full.");
            }
        }

        public static void OnLoad(SaveData_PlayerData data)
        {
            // The saved list may hold at most three entries. Slots past the saved count keep their
            // current contents, and no UpdatedChests is raised.
            for (var i = 0; i < data.victoryChestsInventory.Count; i++)
            {
                var chest = data.victoryChestsInventory[i].ToVictoryChestVO();
                chestsInventory[i].m_chestPrefabName = chest.m_chestPrefabName;
                chestsInventory[i].m_timeUnlockStarted = chest.m_timeUnlockStarted;
                chestsInventory[i].m_hasStartedUnlocking = chest.m_hasStartedUnlocking;
            }
        }

        public static void OnSave(SaveData_PlayerData data)
        {
            // Appends to the caller's list and does not clear it first, so the list should start
            // empty or entries will repeat.
            foreach (var chest in chestsInventory)
            {
                var serializableChest = chest.ToSaveData();
                data.victoryChestsInventory.Add(serializableChest);
            }
        }

        public static int NumberOfOccupiedSlots()
        {
            var result = 0;
            foreach (var chest in chestsInventory)
            {
                if (chest.m_chestPrefabName != VictoryChestVO.k_Empty)
                {
                    result += 1;
                }
            }

            return result;
        }

        public static bool IsThereFreeSpace()
        {
            foreach(var chest in chestsInventory)
            {
                if(chest.m_chestPrefabName == VictoryChestVO.k_Empty)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsUnlockingInProgress()
        {
            foreach(var chest in chestsInventory)
            {
                // A chest that has finished its timer but has not been collected does not count as
                // in progress.
                if(chest.m_hasStartedUnlocking && !chest.IsReady())
                {
                    return true;
                }
            }
            return false;
        }

        public static VictoryChestVO GetChestCurrentlyUnlocking()
        {
            foreach(var chest in chestsInventory)
            {
                if(chest.m_hasStartedUnlocking && !chest.IsReady())
                {
                    return chest;
                }
            }
            // Returns null when no chest is mid-unlock.
            return null;
        }

        public static bool CanStartUnlocking()
        {
            return !IsUnlockingInProgress();
        }

        public static void CollectChest(int chestIndex, bool isSkipped = false)
        {
            var chest = chestsInventory[chestIndex];
            var analyticsType = isSkipped ? "unlock_skipped" : "collected";

            // The duration is read before SetEmpty clears the slot.
            int durationInSeconds = chest.TimeToUnlockInSeconds();

            GGAnalyticsHelper.SendRewardChestEvent("victory", analyticsType, chest.m_chestPrefabName, NumberOfOccupiedSlots(), durationInSeconds);
            chest.SetEmpty();

            SaveLoad.SavePlayerData();
            UpdatedChests();
        }

        public static string FormatTimeSpanWithUnits(TimeSpan timeSpan)
        {
            // A negative span, such as a time already passed, is shown as zero seconds.
            if(timeSpan.Ticks < 0)
            {
                return string.Format(ScriptLocalization.Script.Time_Second_Unit, 0);
            }

            if (timeSpan.TotalHours >= 1)
            {
                // Days are folded into the hours. For example, 1 day 2 h 5 m 7 s is shown as 26
                // hours, 5 minutes and 7 seconds.
                return string.Format("{0} {1} {2}", string.Format(ScriptLocalization.Script.Time_Hour_Unit, (timeSpan.Hours + (timeSpan.Days * 24))), string.Format(ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes), string.Format(ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            }
            else if (timeSpan.TotalMinutes >= 1)
            {
                return string.Format("{0} {1}", string.Format(ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes), string.Format(ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            }

            return string.Format(ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);
        }

        public static string FormatHours(TimeSpan timeSpan)
        {
            // Shows only whole hours, so 1 h 45 m is shown as 1 hour.
            return string.Format("{0}", string.Format(ScriptLocalization.Script.Time_Hour_Unit, (timeSpan.Hours + (timeSpan.Days * 24))));
        }

        public static void StartUnlocking(int chestIndex)
        {
            var chest = chestsInventory[chestIndex];
            // Does not check CanStartUnlocking itself.
            chest.StartUnlocking();
            UpdatedChests();
            GGAnalyticsHelper.SendRewardChestEvent("victory", "unlock_started", chest.m_chestPrefabName, NumberOfOccupiedSlots());
        }

        public static void Debug_ReduceUnlockTimeInUnlockingChest()
        {
            for (int i = 0; i < chestsInventory.Length; i++)
            {
                var locked = chestsInventory[i];
                if (locked.IsUnlocking())
                {
                    // Moves the start time back so the elapsed time equals the definition's unlock
                    // time minus 30 seconds.
                    locked.m_timeUnlockStarted = DateTime.Now - locked.TimeToUnlockFromDefinition() + TimeSpan.FromSeconds(30);
                }
            }
        }

        /// <summary>
        /// Only notifies listeners; the slot's state is not changed here.
        /// </summary>
        public static void ChestIsNowReady()
        {
            UpdatedChests();
        }
    }
}
