using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// The clock on an event level: the time left until the live event ends.
/// </summary>
public class HUD_EventCountdown : MonoBehaviour
{
    public UILabel m_timeLabel;

    GGEventDefinition m_eventDefinition;

    public void Init(GGEventDefinition eventDefinition)
    {
        m_eventDefinition = eventDefinition;
        Update();
    }

    void Update()
    {
        if (m_eventDefinition != null)
        {
            m_timeLabel.text = GGEventDefinition.FormatTimeSpan(m_eventDefinition.GetTimeUntilEventEnds());
        }
    }
}
