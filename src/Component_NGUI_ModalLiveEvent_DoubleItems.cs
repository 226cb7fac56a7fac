using UnityEngine;

/// <summary>
/// Shown once in camp after a live event: the event's rewards, ticked up to the tiers the player's
/// points reached.
/// </summary>
public class Component_NGUI_ModalLiveEvent_DoubleItems : Component_NGUI_ModalLiveEvent
{
    public Component_NGUI_UITransition transitioner;

    public void InitDoubleItems(string eventName, string[] rewardIds, int[] tierThresholds, int eventProgress)
    {
        m_titleLabel.text = eventName;
        m_tierPointsLabel.text = eventProgress.ToString();
        m_enterButtons.SetActive(false);
        MakeRewardDiscs(rewardIds);
        MarkTiersReached(TiersReached(tierThresholds, eventProgress));
    }

    public void Event_Close()
    {
        transitioner.Hide();
    }
}
