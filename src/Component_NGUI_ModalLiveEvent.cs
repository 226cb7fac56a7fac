using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// The live event's modal: its name, the time left, the event currency, a disc for each tier's
/// reward (the tiers reached ticked, the one worked on highlighted) and the points into that tier.
/// Shown to ask about entering the event level, its buttons run the enter or cancel callback.
/// </summary>
public class Component_NGUI_ModalLiveEvent : MonoBehaviour
{
    public UILabel m_titleLabel;
    public UILabel m_timeLeftLabel;
    public UILabel m_tierPointsLabel;
    public UISlider m_tierSlider;
    public Component_NGUI_DrawnObjectIcon m_currencyIcon;
    public UIGrid m_rewardGrid;
    public GameObject m_enterButtons;

    List<Component_NGUI_LiveEvent_RewardDisc> m_rewardDiscs = new List<Component_NGUI_LiveEvent_RewardDisc>();
    Action m_enterCallback;
    Action m_cancelCallback;

    /// <summary>
    /// The discs follow rewardIds in tier order; which are reached comes with SetProgress.
    /// </summary>
    public void Init(string eventName, long ticksUntilEventEnds, string resourceId, string[] rewardIds, int[] tierThresholds)
    {
        m_titleLabel.text = eventName;
        m_timeLeftLabel.text = GGEventDefinition.FormatTimeSpan(new TimeSpan(ticksUntilEventEnds));
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(resourceId), m_currencyIcon, false);
        MakeRewardDiscs(rewardIds);
    }

    public void SetProgress(int tiersReached, int progressInCurrentTier, int pointsInCurrentTier)
    {
        MarkTiersReached(tiersReached);
        m_tierSlider.value = pointsInCurrentTier > 0 ? (float)progressInCurrentTier / pointsInCurrentTier : 1f;
        m_tierPointsLabel.text = progressInCurrentTier + "/" + pointsInCurrentTier;
    }

    /// <summary>
    /// askToEnter shows the enter and cancel buttons; without it the modal only informs, and its
    /// cancel button closes it.
    /// </summary>
    public void Show(bool askToEnter, Action enterCallback, Action cancelCallback)
    {
        m_enterCallback = enterCallback;
        m_cancelCallback = cancelCallback;
        m_enterButtons.SetActive(askToEnter);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Event_Enter()
    {
        Hide();
        if (m_enterCallback != null)
        {
            m_enterCallback();
        }
    }

    public void Event_Cancel()
    {
        Hide();
        if (m_cancelCallback != null)
        {
            m_cancelCallback();
        }
    }

    protected void MakeRewardDiscs(string[] rewardIds)
    {
        foreach (Component_NGUI_LiveEvent_RewardDisc disc in m_rewardDiscs)
        {
            Destroy(disc.gameObject);
        }
        m_rewardDiscs.Clear();

        for (int i = 0; i < rewardIds.Length; i++)
        {
            GameObject discObj = new GameObject("RewardDisc_" + i);
            discObj.transform.SetParent(m_rewardGrid.transform, false);
            Component_NGUI_LiveEvent_RewardDisc disc = discObj.AddComponent<Component_NGUI_LiveEvent_RewardDisc>();
            disc.tier = i;
            disc.SetRewardIcon(rewardIds[i]);
            m_rewardDiscs.Add(disc);
        }
        m_rewardGrid.Reposition();
    }

    protected void MarkTiersReached(int tiersReached)
    {
        for (int i = 0; i < m_rewardDiscs.Count; i++)
        {
            if (i < tiersReached)
            {
                m_rewardDiscs[i].ShowCompleted();
            }
            else
            {
                m_rewardDiscs[i].ShowUncompleted();
            }

            if (i == tiersReached)
            {
                m_rewardDiscs[i].Highlight();
            }
            else
            {
                m_rewardDiscs[i].RemoveHighlight();
            }
        }
    }

    /// <summary>
    /// The tiers whose threshold the points reach; thresholds rise tier by tier.
    /// </summary>
    protected static int TiersReached(int[] tierThresholds, int points)
    {
        int tiers = 0;
        while (tiers < tierThresholds.Length && points >= tierThresholds[tiers])
        {
            tiers++;
        }
        return tiers;
    }
}
