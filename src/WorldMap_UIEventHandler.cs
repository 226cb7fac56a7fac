using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// The world map's UI: the HUD (settings, cloud save, the event button, the gem shortcut, the
/// camp countdown, the loot of the level last won), the level info panel and the map's modals.
/// The panels start hidden, each shown by its transition on its own object, as the scene had them.
/// </summary>
public class WorldMap_UIEventHandler : Singleton<WorldMap_UIEventHandler>
{
    public GameObject LoadTransitionScreen;
    public UILabel LoadTransitionLabel;

    public Component_NGUI_LevelInfoPanel LevelInfoPanel;
    public EventButton EventButton;
    public Component_NGUI_ToUnlockCamp ToUnlockCamp;
    public Component_NGUI_WorldPremiumShortcut PremiumShortcut;
    public Component_NGUI_LevelLootWorldButton LevelLootWorldButton;

    public GameObject PremiumMenu_Menu;
    public Modal_Settings Modal_Settings;
    public Modal_CloudSaveSettings Modal_CloudSaveSettings;
    public Modal_CloudSaveVersionIncompatible Modal_CloudSaveFound;
    public Modal_CloudSaveUploadChoice Modal_CloudSaveUploadChoice;
    public Component_NGUI_ModalDailyPassConfirm Modal_DailyPassConfirm;
    public Component_NGUI_ModalLiveEvent_EventOver LiveEventModal_EventOver;
    public Component_NGUI_ModalLiveEvent LiveEventModal;
    public Modal_EventEntry EventTeaserDialog;

    void Awake()
    {
        LoadTransitionScreen.SetActive(false);

        LevelInfoPanel.Transitioner = HiddenPanel(LevelInfoPanel.gameObject);
        LayOutLevelInfoPanel();
        // The camp countdown's label holds its term's text, which the countdown fills in.
        ToUnlockCamp.m_label.text = I2.Loc.LocalizationManager.GetTranslation("WorldMap/ToUnlockCamp");
        ToUnlockCamp.m_label.transform.SetParent(ToUnlockCamp.m_container.transform, false);
        Modal_Settings.m_transitioner = HiddenPanel(Modal_Settings.gameObject);
        WireSettings();
        LiveEventModal_EventOver.transitioner = HiddenPanel(LiveEventModal_EventOver.gameObject);
        HiddenPanel(Modal_CloudSaveSettings.gameObject);
        // The first-time gem bonus's amount sits in its container, which hides once it is collected.
        Modal_CloudSaveSettings.Label_FirstTimeGemBounsAmount.transform.SetParent(Modal_CloudSaveSettings.Container_FirstTimeGemBonus.transform, false);
        HiddenPanel(Modal_CloudSaveFound.gameObject);
        HiddenPanel(Modal_CloudSaveUploadChoice.gameObject);
        Modal_DailyPassConfirm.gameObject.SetActive(false);

        // The gem menu lays its rows out in a grid inside it.
        HiddenPanel(PremiumMenu_Menu);
        GameObject grid = new GameObject("Grid");
        grid.transform.SetParent(PremiumMenu_Menu.transform, false);
        grid.AddComponent<UIGrid>();
    }

    /// <summary>
    /// The info panel's three reward slots, each an icon with its rarity label, and its rewards
    /// header, a widget.
    /// </summary>
    private void LayOutLevelInfoPanel()
    {
        const int k_rewardSlots = 3;
        LevelInfoPanel.EggIconObjects = new GameObject[k_rewardSlots];
        LevelInfoPanel.EggDrawnObjectIcons = new Component_NGUI_DrawnObjectIcon[k_rewardSlots];
        LevelInfoPanel.EggRarityLabels = new UILabel[k_rewardSlots];
        for (int i = 0; i < k_rewardSlots; i++)
        {
            GameObject slot = new GameObject("EggIcon_" + i);
            slot.transform.SetParent(LevelInfoPanel.transform, false);
            LevelInfoPanel.EggIconObjects[i] = slot;
            LevelInfoPanel.EggDrawnObjectIcons[i] = slot.AddComponent<Component_NGUI_DrawnObjectIcon>();

            GameObject label = new GameObject("EggRarityLabel_" + i);
            label.transform.SetParent(LevelInfoPanel.transform, false);
            LevelInfoPanel.EggRarityLabels[i] = label.AddComponent<UILabel>();
        }
        LevelInfoPanel.Obj_LabelRewards.AddComponent<UIWidget>();

        // The labels that the panel hides with their containers sit in them.
        LevelInfoPanel.ChallengeTimeLimit.transform.SetParent(LevelInfoPanel.ChallengeLevelContainer, false);
        LevelInfoPanel.RewardDescription.transform.SetParent(LevelInfoPanel.ChallengeLevelContainer, false);
        LevelInfoPanel.Label_EnergyCost.transform.SetParent(LevelInfoPanel.EnergySpriteObj.transform, false);
        LevelInfoPanel.Label_ItemsCollected.transform.SetParent(LevelInfoPanel.Slot3Container.transform, false);
    }

    /// <summary>
    /// A tap on a settings toggle turns it over and then runs the modal's handler for it; picking
    /// a language runs the modal's handler for the list.
    /// </summary>
    private void WireSettings()
    {
        Modal_Settings.m_soundToggle.m_onTapped = Modal_Settings.Event_SoundToggled;
        Modal_Settings.m_musicToggle.m_onTapped = Modal_Settings.Event_MusicToggled;
        Modal_Settings.m_tapConfirmToggle.m_onTapped = Modal_Settings.Event_TapConfirmToggled;
        Modal_Settings.m_tutorialToggle.m_onTapped = Modal_Settings.Event_TutorialToggled;
        Modal_Settings.m_notificationsToggle.m_onTapped = Modal_Settings.Event_NotificationsTogglePressed;
        Modal_Settings.m_dataToggle.m_onTapped = Modal_Settings.Event_DataButtonPressed;
        Modal_Settings.m_childModeToggle.m_onTapped = Modal_Settings.Event_ChildModeToggled;
        Modal_Settings.m_languagePopup.onChange = Modal_Settings.Event_LanguageValueChanged;

        // The data and notifications toggles sit in their containers, of which the modal shows
        // one; the child-mode modal shows beside the settings, which hide for it.
        Modal_Settings.m_dataToggle.transform.SetParent(Modal_Settings.dataToggleContainer.transform, false);
        Modal_Settings.m_notificationsToggle.transform.SetParent(Modal_Settings.notificationsToggleContainer.transform, false);
        Modal_Settings.m_childModeTransitioner.transform.SetParent(Modal_Settings.transform.parent, false);
    }

    private static Component_NGUI_UITransition HiddenPanel(GameObject panel)
    {
        Component_NGUI_UITransition transition = panel.GetComponent<Component_NGUI_UITransition>();
        if (transition == null) { transition = panel.AddComponent<Component_NGUI_UITransition>(); }
        transition.Hide();
        return transition;
    }

    /// <summary>
    /// Brings the HUD up to date: the event button and the cloud save button.
    /// </summary>
    public void UpdateUI()
    {
        UpdateEventButton();
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    public void UpdateEventButton()
    {
        if (Singleton<GGEventManager>.Instance.DoesCurrentAndActiveEventExist())
        {
            GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "visible");

            EventButton.Init(Singleton<GGEventManager>.Instance.GetCurrentEvent());
        }
        else if (Singleton<GGEventManager>.Instance.ShouldShowEventButtonOffline())
        {
            EventButton.SetOffline(true);
        }
        else
        {
            EventButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// As in a level: before the event its teaser, while it is live the modal that asks to enter
    /// it, once it is over the event-over dialog. Offline the button takes no taps.
    /// </summary>
    public void EventButtonClicked()
    {
        InLevel_UIEventHandler.OpenEvent(EventButton, LiveEventModal, EventTeaserDialog);
    }

    public void Event_SettingsButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("World", "Settings");
        Modal_Settings.Show();
    }

    public void Event_CloudSaveButtonClicked()
    {
        Modal_CloudSaveSettings.Show();
    }

    public void ShowForPremiumCurrencySubscription(PremiumCurrencyPackDefinition def)
    {
        Modal_DailyPassConfirm.ShowForSubscription(def);
    }

    public void ShowEventOverPopup(SaveData_Event eventSaveData)
    {
        LiveEventModal_EventOver.InitEventEnd(eventSaveData);
        LiveEventModal_EventOver.transitioner.Show();
    }

    /// <summary>
    /// A save found in the cloud on connecting. One made by another version of the app cannot be
    /// loaded here, so its modal offers only keeping the current game; otherwise the player picks
    /// the cloud save or the current game. Closing without a choice leaves cloud save off.
    /// </summary>
    public void ShowCloudSaveFoundDialog(GGCloudSaveMismatch mismatch)
    {
        if (mismatch.remoteMetadata.appVersion != AppSettings.version)
        {
            Modal_CloudSaveFound.Show(mismatch);
            return;
        }

        string body = I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_When
            .Replace("{DATE}", mismatch.remoteMetadata.date.ToString("dd/MM/yyyy")).Replace("{TIME}", mismatch.remoteMetadata.date.ToString("H:mm"))
            + "\n" + I2.Loc.ScriptLocalization.Script.CloudSave + ": " + SaveProgress(mismatch.remoteMetadata)
            + "\n" + I2.Loc.ScriptLocalization.Script.CurrentGame + ": " + SaveProgress(mismatch.localMetadata);
        GuiManager.ShowModal_2Button("Save Found", body, I2.Loc.ScriptLocalization.Script.CloudSave, I2.Loc.ScriptLocalization.Script.CurrentGame,
            () => LoadCloudSave(mismatch), () => ShowCloudSaveUploadChoiceDialog(mismatch));
    }

    private static string SaveProgress(GGSaveMetaData metadata)
    {
        return I2.Loc.ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}", metadata.stars.ToString()) + ", "
            + I2.Loc.ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}", metadata.dragonPower.ToString());
    }

    /// <summary>
    /// The cloud save replaces the local one, and the game reloads everything from it and flies
    /// back to the map; sync stays on.
    /// </summary>
    private void LoadCloudSave(GGCloudSaveMismatch mismatch)
    {
        GGAnalyticsHelper.SendCloudSaveEvent("load_cloud", "cloud_save_found");

        Game.Instance.CloudSave.ResolveMismatch(mismatch, GGCloudSaveMismatchAction.LoadFromRemote, (success) =>
        {
            if (success)
            {
                Game.Instance.ReloadFromSave();
            }
            else
            {
                GuiManager.ShowModal_1Button("Whoops!", "The cloud save could not be loaded. Cloud save will not be used for now. Try again later.");
                Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
            }
        });
    }

    public void ShowCloudSaveUploadChoiceDialog(GGCloudSaveMismatch mismatch)
    {
        Modal_CloudSaveUploadChoice.Show(mismatch);
    }
}
