using UnityEngine;

/// <summary>
/// Told once after a live event ends: the event's rewards, ticked up to the tiers its points
/// reached, and the points collected.
/// </summary>
public class Component_NGUI_ModalLiveEvent_EventOver : Component_NGUI_ModalLiveEvent
{
    public Component_NGUI_UITransition transitioner;

    public void InitEventEnd(SaveData_Event eventSaveData)
    {
        m_titleLabel.text = eventSaveData.m_eventName;
        m_tierPointsLabel.text = eventSaveData.m_eventProgress.ToString();
        m_enterButtons.SetActive(false);
        MakeRewardDiscs(eventSaveData.m_rewardIds);
        MarkTiersReached(TiersReached(eventSaveData.m_rewardProgressThresholds, eventSaveData.m_eventProgress));
    }

    public void Event_Close()
    {
        transitioner.Hide();
    }
}
