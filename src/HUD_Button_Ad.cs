using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// Button used to show a rewarded video to the player, which rewards them with a monster.
/// </summary>
public class HUD_Button_Ad : Singleton<HUD_Button_Ad>
{
    /// <summary>
    /// SetPrefabForReward leaves the reward unset when this array is null or empty, and the button
    /// icon is then never drawn.
    /// </summary>
    public GameObject[] PossibleRewardPrefabs;                  // Prefabs to use for building the icons of possible rewards
    public Component_NGUI_DrawnObjectIcon m_drawnButtonIcon;    // The mini-egg that is shown at the corner of the button
    [HideInInspector]
    public GameObject m_prefabForCurrentReward;                 // The object whose immage is currently showing in the button
    public bool WantsToShow {
        get {
            return AdManager.MeetsCriteriaForShowingAd();
        }
    }
    /// <summary>
    /// Returns null instead of touching Instance, so callers can query the button before it exists
    /// or after it is destroyed.
    /// </summary>
    public static GameObject AdButtonObj {
        get {
            if (!Singleton<HUD_Button_Ad>.Exists)
                return null;
            return Singleton<HUD_Button_Ad>.Instance.gameObject;
        }
    }
    
    void Start()
    {
        SetPrefabForReward();
        RefreshButtonRewardIcon();
    }

    /// <summary>
    /// Create the visual icon that the egg will display
    /// </summary>
    void SetPrefabForReward()
    {
        if (PossibleRewardPrefabs == null || PossibleRewardPrefabs.Length == 0)
            return;
        // Picked once in Start, so the same reward icon stays for the lifetime of this button.
        m_prefabForCurrentReward = Globals.RandomElement(PossibleRewardPrefabs);
    }
    
    /// <summary>
    /// Change the artwork of the little mini-egg sprite on the button
    /// </summary>
    void RefreshButtonRewardIcon()
    {
        // With no reward chosen, the icon component keeps whatever state it already had.
        if (m_prefabForCurrentReward != null)
        {
            DrawnObject.CreateIcon_ForNGUI(m_prefabForCurrentReward, m_drawnButtonIcon, true);
            if (!m_drawnButtonIcon.enabled)
                m_drawnButtonIcon.enabled = true;
        }
    }

    public void Event_Pressed()
    {
        GGAnalyticsHelper.SendUIEvent("HUD", "Ad");
        
        // This call is used for an analytics metric on when players tend to drop off
        InnerMetrics.MostRecentAdDialog = TimeStamp.Current;

        GuiManager.ShowModal_2Button(
            I2.Loc.ScriptLocalization.Script.Dialog_WatchAdConfirm_Title,
            I2.Loc.ScriptLocalization.Script.Dialog_WatchAdConfirm_Body,
            I2.Loc.ScriptLocalization.Script.Button_WatchForEgg,
            I2.Loc.ScriptLocalization.Script.Button_HideThis,
            Event_TriggerAd,
            null,
            Event_DialogClosed,
            false,
            true,
            "Category_MysteryEggs_Root",
            true
        );

        // Visibility is re-evaluated right after the modal is opened.
        Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
    }
    void Event_DialogClosed()
    {
        // Nothing specific needed for this event
    }

    public void Event_TriggerAd()
    {
        GameObject rewardObj = m_prefabForCurrentReward;

        GameObject displayObj = null;

        AdManager.TryShowRewardedAd(rewardObj, displayObj);
    }
}
