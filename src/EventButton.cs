using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// The HUD button of the live event: the time until the event starts, or until it ends once it
/// is live, counting down by itself. Offline (the backend out of reach) it shows its offline
/// mark and takes no taps.
/// </summary>
public class EventButton : MonoBehaviour
{
    public UILabel m_timeLabel;
    public GameObject m_offlineMark;

    bool m_isOffline;
    GGEventDefinition m_eventDefinition;

    public void Init(GGEventDefinition eventDefinition)
    {
        SetOffline(false);
        m_eventDefinition = eventDefinition;
        Update();
    }

    void Update()
    {
        if (m_eventDefinition == null)
        {
            return;
        }
        if (m_eventDefinition.GetEventState() == GGEventDefinition.EventState.Countdown)
        {
            m_timeLabel.text = GGEventDefinition.FormatTimeSpan(m_eventDefinition.GetTimeUntilEventStarts());
        }
        else
        {
            m_timeLabel.text = GGEventDefinition.FormatTimeSpan(m_eventDefinition.GetTimeUntilEventEnds());
        }
    }

    public void SetOffline(bool isOffline)
    {
        m_isOffline = isOffline;
        m_offlineMark.SetActive(isOffline);
        m_timeLabel.gameObject.SetActive(!isOffline);
    }

    public bool GetIsOffline()
    {
        return m_isOffline;
    }
}
