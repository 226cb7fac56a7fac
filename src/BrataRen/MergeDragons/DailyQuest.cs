/*
 * Holds one player's daily quest fields and copies them field by field to and from
 * SaveData_DailyQuest. The two constructors are the fresh path and the loaded path. The active
 * quest object is shared with the save data, not copied, so changing it later also changes that
 * save object.
 */
using System;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The player's daily quest state: whether the feature is on, the camp visits that unlock it,
    /// the quest on offer and the history the next pick uses.
    /// </summary>
    public class DailyQuest
    {
        public bool hasFeature;
        public bool isEnabled;
        public int numOfTimesPlayerEnteredCamp;
        public int numOfQuestsCompleted;
        public DateTime lastRefreshTime = new DateTime(1970, 1, 1);
        public bool playerHasLookedAtQuest;
        public string previousQuestId;
        /// <summary>
        /// Null when no quest is active; the save format writes a flag for this case.
        /// </summary>
        public DailyQuestActiveInfo activeQuestInfo;

        /// <summary>
        /// Everything except hasFeature keeps its default: false, 0, null and the fixed early
        /// lastRefreshTime.
        /// </summary>
        public DailyQuest(bool hasFeature)
        {
            this.hasFeature = hasFeature;
        }

        public DailyQuest(SaveData_DailyQuest saveData)
        {
            hasFeature = saveData.m_hasFeature;
            isEnabled = saveData.m_isEnabled;
            numOfTimesPlayerEnteredCamp = saveData.m_numOfTimesPlayerEnteredCamp;
            numOfQuestsCompleted = saveData.m_numOfQuestsCompleted;
            lastRefreshTime = saveData.m_lastRefreshTime;
            playerHasLookedAtQuest = saveData.m_playerHasLookedAtQuest;
            previousQuestId = saveData.m_previousQuestId;
            activeQuestInfo = saveData.m_activeQuestInfo;
        }

        public SaveData_DailyQuest GetSaveDataObject()
        {
            SaveData_DailyQuest saveData = new SaveData_DailyQuest();
            saveData.m_hasFeature = hasFeature;
            saveData.m_isEnabled = isEnabled;
            saveData.m_numOfTimesPlayerEnteredCamp = numOfTimesPlayerEnteredCamp;
            saveData.m_numOfQuestsCompleted = numOfQuestsCompleted;
            saveData.m_lastRefreshTime = lastRefreshTime;
            saveData.m_playerHasLookedAtQuest = playerHasLookedAtQuest;
            saveData.m_previousQuestId = previousQuestId;
            saveData.m_activeQuestInfo = activeQuestInfo;
            return saveData;
        }
    }
}
