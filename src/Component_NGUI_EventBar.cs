using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// The live event's progress bar on an event level: the event currency's icon, the reward of the
/// tier being worked on, the points into that tier and the number of tiers reached.
/// </summary>
public class Component_NGUI_EventBar : Singleton<Component_NGUI_EventBar>
{
    public Component_NGUI_DrawnObjectIcon m_currencyIcon;
    public Component_NGUI_DrawnObjectIcon m_rewardIcon;
    public UISlider m_tierSlider;
    public UILabel m_tierPointsLabel;
    public UILabel m_tiersReachedLabel;

    public void SetEventCurrencyIcon(string resourceId)
    {
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(resourceId), m_currencyIcon, false);
    }

    public void SetReward(string rewardId)
    {
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(rewardId), m_rewardIcon, false);
    }

    public void SetCurrentRewardProgress(int progressInCurrentTier, int pointsInCurrentTier)
    {
        m_tierSlider.value = pointsInCurrentTier > 0 ? (float)progressInCurrentTier / pointsInCurrentTier : 1f;
        m_tierPointsLabel.text = progressInCurrentTier + "/" + pointsInCurrentTier;
    }

    public void SetOverallRewardProgress(int tiersReached)
    {
        m_tiersReachedLabel.text = tiersReached.ToString();
    }

    /// <summary>
    /// Called once the currency is added. Nothing is drawn, so the bar does not run from
    /// fromProgress through each tier reached: it moves at once to toProgress in the tier now
    /// worked on, with that tier's reward.
    /// </summary>
    public void AnimateIncrease(int fromProgress, int toProgress, List<GGEventRewardTier> tiersReached)
    {
        GGEventManager eventManager = Singleton<GGEventManager>.Instance;
        GGEventProgress progress = eventManager.GetCurrentEvent().GetEventProgress(eventManager.GetCurrentEventCurrency());
        SetReward(progress.rewardId);
        SetCurrentRewardProgress(toProgress, progress.pointsInCurrentTier);
        SetOverallRewardProgress(progress.level);
    }
}
