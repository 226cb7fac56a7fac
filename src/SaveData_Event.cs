/// <summary>
/// What the player did in one live event, kept by the event's level id. The reward ids and tier
/// thresholds are copied from the server's definition so an ended event can be judged offline.
/// </summary>
public class SaveData_Event
{
    public const int Format = 1;

    public string m_eventId;
    public string m_eventName;
    public int m_eventProgress;
    public bool m_hasUserStartedEvent;
    public bool m_hasTeaserBeenShown;
    public bool m_hasEventStartedBeenShown;
    public bool m_hasUserSeenEventOverPopup;
    public bool m_hasUserSeenDoubleOffer;
    /// <summary>Unix seconds (UTC).</summary>
    public long m_timeOfEventEnd;
    public long m_timeOfLastFreeGacha;
    public string[] m_rewardIds;
    public int[] m_rewardProgressThresholds;

    public SaveData_Event()
    {
    }

    public SaveData_Event(ES2Reader r)
    {
        Read(r);
    }

    public void Write(ES2Writer w)
    {
        w.Write(Format);
        w.Write(m_eventId);
        w.Write(m_eventName);
        w.Write(m_eventProgress);
        w.Write(m_hasUserStartedEvent);
        w.Write(m_hasTeaserBeenShown);
        w.Write(m_hasEventStartedBeenShown);
        w.Write(m_hasUserSeenEventOverPopup);
        w.Write(m_hasUserSeenDoubleOffer);
        w.Write(m_timeOfEventEnd);
        w.Write(m_timeOfLastFreeGacha);
        // The tier arrays are written as a count (-1 for none) and then each entry.
        w.Write(m_rewardIds == null ? -1 : m_rewardIds.Length);
        for (int i = 0; m_rewardIds != null && i < m_rewardIds.Length; i++)
        {
            w.Write(m_rewardIds[i]);
            w.Write(m_rewardProgressThresholds[i]);
        }
    }

    public void Read(ES2Reader r)
    {
        // A format below 1 reads no fields.
        int formatUsed = r.Read<int>();
        if (formatUsed >= 1)
        {
            m_eventId = r.Read<string>();
            m_eventName = r.Read<string>();
            m_eventProgress = r.Read<int>();
            m_hasUserStartedEvent = r.Read<bool>();
            m_hasTeaserBeenShown = r.Read<bool>();
            m_hasEventStartedBeenShown = r.Read<bool>();
            m_hasUserSeenEventOverPopup = r.Read<bool>();
            m_hasUserSeenDoubleOffer = r.Read<bool>();
            m_timeOfEventEnd = r.Read<long>();
            m_timeOfLastFreeGacha = r.Read<long>();
            int numTiers = r.Read<int>();
            if (numTiers >= 0)
            {
                m_rewardIds = new string[numTiers];
                m_rewardProgressThresholds = new int[numTiers];
                for (int i = 0; i < numTiers; i++)
                {
                    m_rewardIds[i] = r.Read<string>();
                    m_rewardProgressThresholds[i] = r.Read<int>();
                }
            }
        }
    }
}
