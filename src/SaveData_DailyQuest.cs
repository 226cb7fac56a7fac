/*
 * Write puts out a format number, the fixed fields, a has-quest flag and, only when a quest is
 * set, the ten quest fields. Read takes them back in the same order and types, so the two methods
 * must always change together. DailyQuest fills this object and builds itself from it.
 */
using System;
using BrataRen.MergeDragons;

/// <summary>
/// The daily quest state as saved with the player data. The active quest is written after a flag
/// that says whether there is one.
/// </summary>
public class SaveData_DailyQuest
{
    /// <summary>
    /// Written first by Write; Read fills fields only when the stored number is at least 1.
    /// </summary>
    public const int Format = 1;

    public bool m_hasFeature;
    public bool m_isEnabled;
    public int m_numOfTimesPlayerEnteredCamp;
    public int m_numOfQuestsCompleted;
    public DateTime m_lastRefreshTime;
    public bool m_playerHasLookedAtQuest;
    public string m_previousQuestId;
    public DailyQuestActiveInfo m_activeQuestInfo;

    public SaveData_DailyQuest()
    {
    }

    public SaveData_DailyQuest(ES2Reader r)
    {
        Read(r);
    }

    public void Write(ES2Writer w)
    {
        w.Write(Format);
        w.Write(m_hasFeature);
        w.Write(m_isEnabled);
        w.Write(m_numOfTimesPlayerEnteredCamp);
        w.Write(m_numOfQuestsCompleted);
        // Stored as Ticks; Read rebuilds it with DateTime(long), which gives Kind Unspecified
        // whatever Kind was saved.
        w.Write(m_lastRefreshTime.Ticks);
        w.Write(m_playerHasLookedAtQuest);
        w.Write(m_previousQuestId);
        // The flag tells Read whether the ten quest fields follow, so a null quest is written as
        // this flag alone.
        w.Write(m_activeQuestInfo != null);
        if (m_activeQuestInfo != null)
        {
            w.Write(m_activeQuestInfo.questId);
            w.Write(m_activeQuestInfo.questTextKey);
            w.Write(m_activeQuestInfo.requestedItemId);
            w.Write(m_activeQuestInfo.requestedItemCount);
            w.Write(m_activeQuestInfo.collectedItemCount);
            w.Write(m_activeQuestInfo.rewardedItemId);
            w.Write(m_activeQuestInfo.rewardItemCount);
            w.Write(m_activeQuestInfo.bonusItemId);
            w.Write(m_activeQuestInfo.bonusItemCount);
            w.Write(m_activeQuestInfo.bonusChance);
        }
    }

    public void Read(ES2Reader r)
    {
        // A stored format below 1, e.g. 0, reads nothing more and leaves every field as it was.
        int formatUsed = r.Read<int>();
        if (formatUsed >= 1)
        {
            m_hasFeature = r.Read<bool>();
            m_isEnabled = r.Read<bool>();
            m_numOfTimesPlayerEnteredCamp = r.Read<int>();
            m_numOfQuestsCompleted = r.Read<int>();
            m_lastRefreshTime = new DateTime(r.Read<long>());
            m_playerHasLookedAtQuest = r.Read<bool>();
            m_previousQuestId = r.Read<string>();
            // Cleared first so an earlier quest does not survive when the flag says none was
            // saved.
            m_activeQuestInfo = null;
            if (r.Read<bool>())
            {
                m_activeQuestInfo = new DailyQuestActiveInfo();
                m_activeQuestInfo.questId = r.Read<string>();
                m_activeQuestInfo.questTextKey = r.Read<string>();
                m_activeQuestInfo.requestedItemId = r.Read<string>();
                m_activeQuestInfo.requestedItemCount = r.Read<int>();
                m_activeQuestInfo.collectedItemCount = r.Read<int>();
                m_activeQuestInfo.rewardedItemId = r.Read<string>();
                m_activeQuestInfo.rewardItemCount = r.Read<int>();
                m_activeQuestInfo.bonusItemId = r.Read<string>();
                m_activeQuestInfo.bonusItemCount = r.Read<int>();
                m_activeQuestInfo.bonusChance = r.Read<float>();
            }
        }
    }
}
