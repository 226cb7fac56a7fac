/*
 * Runs the in-level HUD as a singleton component. It holds inspector references to HUD buttons,
 * currency bars, goal panels, shop grids, win-screen widgets and the event and challenge dialogs,
 * and routes button callbacks to them. Awake adds transitions and reparents labels, then
 * CurrentLevelReady reads the current level's data and branches on home, event and challenge
 * levels to set visibility, start one of two once-per-second coroutines and set up the challenge
 * timer. The goal panel methods share m_activeGoalInfoPanel, the index of the open goal or -1.
 * Goal feedback runs in delayed coroutines, and static helpers let other screens open the event
 * dialogs and run the level-end flow.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components;

/// <summary>
/// Guarantees a Component_ObjectInfoBar on the same GameObject, which Awake fetches into
/// ObjectInfoBar; every info bar call in this class relies on it.
/// </summary>
[RequireComponent(typeof(Component_ObjectInfoBar))]
public class InLevel_UIEventHandler : Singleton<InLevel_UIEventHandler>
{
	#region Score label
	// Displays "You've Won!"
	// This is above the "Back to Camp" button, and has
	// a white InDown flyout animation (0.5s)
	public UILabel ScoreLabel;

	// Displays the amount of points earned
	// It flies from behind the ScoreLabel to right above the time
	// It increments up from zero incrementally
	public UILabel ScoreLabel_PointsAmount;

	// Where the ScoreLabel_PointsAmount should fly to
	public UIWidget ScorePointsFlyTarget;

	public GameObject Obj_PointsArea;

	/// <summary>
	/// RGB channels in the 0 to 1 range, with alpha left at its default of 1; static so menu items
	/// can read them without the instance.
	/// </summary>
	public static Color Color_MenuItemBG_Blue = new Color( 0.293f, 0.5f, 1f );
	public static Color Color_MenuItemBG_Green = new Color( 0.074f, 1f, 0.195f );
	#endregion


	#region Transition
	public GameObject LoadTransitionScreen;
	public UILabel LoadTransitionLabel;
	#endregion


	#region Debug labels
	public UILabel Label_Debug_CameraText;
	public UILabel Label_Debug_CameraState;
	#endregion


	#region Blocking object
	public GameObject BLOCK_ALL_INPUT_OBJ;
	#endregion


	#region HUD Icons
	public Component_CurrencyBar Bar_Coins;
	public Component_CurrencyBar Bar_Stone;
	public Component_CurrencyBar Bar_Premium;

	public Component_CurrencyBar Bar_Energy;
	public GameObject Obj_ChalicesEnergy;
	public GameObject Obj_ChaliceIcon;

	public GameObject Obj_Bar_Coins;
	public GameObject Obj_Bar_Stone;
	public GameObject Obj_Bar_Premium;

	public GameObject StarTally_Obj;
	public Component_NGUI_UITransition StarTally_RaysTransitioner;
	public UILabel StarTally_Label;

	public GameObject Obj_ShopButton;
	public GameObject Obj_BuildButton;

	public Component_NGUI_UITransition Obj_EggButtonSpendBannerTransitioner;
	public Component_NGUI_UITransition Obj_BuildButtonSpendBannerTransitioner;

	public GameObject Headline_LevelCompleteBanner;
	public GameObject Headline_Defeat;
	public Component_NGUI_UITransition Headline_DragonsAsleep_Transitioner;
	public Component_NGUI_UITransition Headline_DragonsAsleep_WorldMapArrowReminder;

	public UILabel HeadlineGeneric_Label;
	public Component_NGUI_UITransition HeadlineGeneric_Transitioner;

	public GameObject Obj_HomeArea_ExitToWorldButton;
	public GameObject Obj_NormalLevel_ExitButton;
	#endregion


	#region Goals
	/// <summary>
	/// These arrays are parallel and indexed by a goal's UI index. SupportsGoal checks only
	/// GoalButtons_Empty's length, so GoalButtons_Full and GoalProgressPopups must be at least as
	/// long for the indexing in the feedback coroutines to stay in range.
	/// </summary>
	public GameObject[] GoalButtons_Empty;
	public GameObject[] GoalButtons_Full;
	public GameObject[] GoalStarNewLabels;

	public Component_NGUI_GoalProgressPopup[] GoalProgressPopups;

	/// <summary>
	/// Sentinel for m_activeGoalInfoPanel meaning no goal panel is open; any other value is a UI
	/// index into the goal arrays.
	/// </summary>
	private const int k_NO_ACTIVE_GOAL_PANEL = -1;
	private int m_activeGoalInfoPanel = k_NO_ACTIVE_GOAL_PANEL;

	public GameObject Universal_Goals_InfoPanel;
	public GameObject Universal_Goals_CompleteStamp;

	public GameObject GoalIcon_Container;
	public Component_NGUI_DrawnObjectIcon GoalIcon_DrawnObject;
	public UILabel Universal_Goals_GoalTitle;
	public UILabel Universal_Goals_ObjectiveCount;
	public UILabel Universal_Goals_GoalText;
	public UILabel Universal_Goals_GoalTextWide;
	public UILabel Universal_Goals_HelpText;
	public GameObject Universal_Goals_RewardContainerObj;
	public UILabel Universal_Goals_RewardItemName;
	public Component_NGUI_DrawnObjectIcon UniversalGoals_RewardIcon_DrawnObject;

	// Fog goals and Premium Lands both use this
	public GameObject FogGoals_InfoPanel;
	// Some Premium Lands have a totally unique display, so they use something else
	public GameObject FogGoals_PremiumLand_InfoPanel;
	public UILabel FogGoals_ObjectiveCount;
	public UILabel FogGoals_GoalText;
	public UILabel FogGoals_HelpText;

	// Book keeping, so that we know which fog area is the one currently displayed.
	private Component_FogArea m_currentFogAreaForGoalPanel;

	// New Modal that appears when you tap on the locked dungeon
	public Component_NGUI_UITransition CloudDungeon_LockInfoPanel_Transitioner;
	#endregion


	#region Object Info Bar and Button
	public GameObject ObjectInforBar_Container;
	// The ObjectInfoBar is a stack of components.  This is the main code, but many
	// of the individual clickable elements are going to have their own code.
	[HideInInspector]
	public Component_ObjectInfoBar ObjectInfoBar;

	// This button toggles between showing and hiding the ObjectInfoBar
	public GameObject ObjectInfoBar_ShowHideButton;
	#endregion


	#region Level Options Modal
	// The Pause level type of menu
	public Component_NGUI_ModalLevelOptions Modal_LevelOptions;

	public Menu_DragonBook Modal_DragonBook;
	public GameObject Obj_DragonBookButton;
	public GameObject DragonBook_Pip;
	public UILabel Label_DragonBook_PipCount;
	#endregion


	#region Build menu
	public UIWidget BuildMenu_Container;
	public UIWidget BuildMenu_BG;
	public UIGrid BuildMenu_Grid;

	// For when you're not on the realmgate
	// Where you go to get an egg
	public GameObject BuildButton;
	public GameObject BuildButton_Pip;
	public UILabel BuildButton_PipCount;
	public GameObject BuildButton_PremiumPip;
	public UILabel BuildButton_PremiumPipCount;
	#endregion

	public GameObject PremiumMenu_Menu;

	public Component_NGUI_ModalBoughtGems BoughtGemsModal;


	#region Shop menu
	public UIWidget ShopMenu_Container;
	public UIWidget ShopMenu_BG;
	public UIGrid ShopMenu_Grid;

	public GameObject ShopButton;
	public GameObject ShopButton_Pip;
	public UILabel ShopButton_PipCount;
	public GameObject ShopButton_PremiumPip;
	public UILabel ShopButton_PremiumPipCount;
	#endregion


	#region Egg menu
	public UIWidget EggMenu_Container;
	public UIWidget EggMenu_BG;
	public UIGrid EggMenu_Grid;

	// For when you're in the home area
	// Where you go to get the next dragon's egg
	public GameObject EggShopButton;
	public GameObject EggShopButton_Pip;
	public UILabel EggShopButton_PipCount;
	public GameObject EggShopButton_PremiumPip;
	public UILabel EggShopButton_PremiumPipCount;
	#endregion


	#region Bring home menu
	public UIWidget BringHomeMenu_Container;
	public UIGrid BringHomeMenu_Grid;
	public UILabel BringHomeMenu_SelectedObjectCount;
	#endregion


	#region Win UI Screen

	public UIWidget Win_AllTimeContainer;
	public UIWidget Win_AllScoreContainer;
	public UILabel Win_Label_FastestTime;
	public UILabel Win_Label_YourTime;
	public UILabel Win_Label_HighScore;
	public UILabel Win_Label_SpeedBonusMultiplier;
	public UILabel Win_Label_YourScore;

	public UIWidget Win_NewTimeRecordStamp;
	public UIWidget Win_NewHighScoreStamp;
	public UIWidget Win_PlayerTimeQualityStampLocator;
	public UIWidget Win_SpeedBonusQualityStampLocator;
	public UIWidget Win_PlayerScoreQualityStampLocator;

	public GameObject Win_Star_Container;
	public GameObject Win_Star1_Empty;
	public GameObject Win_Star2_Empty;
	public GameObject Win_Star3_Empty;
	public GameObject Win_Star1_Full;
	public GameObject Win_Star2_Full;
	public GameObject Win_Star3_Full;
	#endregion


	#region Drop Target Info Modal

	public GameObject DropTargetInfo;
	public Localization_TextObjectToggler DropTargetText;

	#endregion

	public NGUI_TomeTipDialog TomeTipWindowComponent;
	public GameObject TomeTipContainer;

	public Component_ToWinPanel ToWinPanel;
	public GameObject ToWinGoalStar;
	public GameObject ToWinGoalStar_GlowRays;
	public Component_NGUI_Button_ScrollLock ScrollLockButton;

	public Component_NGUI_ModalDailyPassConfirm Modal_DailyPassConfirm;
	public Component_NGUI_ModalCollectDailyGems Modal_CollectDailyGems;
	public GameObject DailyPassHudButton;

	public Menu_ItemsDiscovered DiscoveryMenu;
	public GameObject DiscoveryHudButtonObj;
	public HUD_Button_Discovery DiscoveryHudButton;

	public Modal_TimedBonus TimedBonusModal;
	public Component_NGUI_ModalLiveEvent LiveEventModal;
	public Component_NGUI_ModalLiveEvent_EventOver LiveEventModal_EventOver;
	public Component_NGUI_ModalLiveEvent_DoubleItems LiveEventModal_DoubleItems;
	public Modal_EventEntry EventTeaserDialog;

	public Component_NGUI_EventBar EventProgressBar;
	public EventButton EventButton;

	/// <summary>
	/// Handle to the PollForReconnection coroutine, kept so HideEventButton can stop that exact
	/// instance. It is assigned only on non-event levels and stays null otherwise.
	/// </summary>
	IEnumerator reconnectionPollEnumerator;
		
	public GameObject GachaButton;
	public Component_NGUI_Gacha GachaShop;

	public SpriteRenderer backgroundRenderer;
	public Sprite eventBackground;

	public GameObject EventTimedOfferButton;
	public Component_NGUI_ModalEventTimedOffer EventTimedOfferModal;

	public HUD_EventCountdown CountdownClock;

	public Modal_DailyQuest DailyQuestModal;

	public BrataRen.MergeDragons.Components.Modal_TimedBundle ModalTimedBundle;

	// Time limit UI
	public Component_NGUI_LevelTimer LevelTimer;
	public GameObject TimeUpBanner;

	public Component_NGUI_ModalBuyTime ModalBuyTime;

	public Modal_ChallengeExit ModalChallengeExit;

	public Component_NGUI_ChallengeVictory ChallengeVictory;

	public Component_NGUI_ModalChallengeIntro Component_NGUI_ModalChallengeIntro;

	public Component_NGUI_UITransition ModalChallengeLevelsShopTutorial;

	public UILabel SkipQuestCostLabel;
	public GameObject SkipQuestPanel;

	/// <summary>
	/// Set from the level data in CurrentLevelReady; LevelOptionsButtonClicked, ShowBuyTimePopup
	/// and SetUpBringHomeMenuState branch on it.
	/// </summary>
	bool isChallengeLevel;

	public BrataRen.MergeDragons.Components.Modal_ProgressionDupeOffer Modal_ProgressionDupeOffer;
	#region Init Stuff
	
	/// <summary>
	/// True when the shop, build or egg container is active, or the premium currency menu is. That
	/// menu is reached through a static reference that can be null, so it is null-checked before
	/// activeSelf is read.
	/// </summary>
	public bool IsAnyShopShowing
	{
		get {
			return
				ShopMenu_Container.gameObject.activeSelf
				|| BuildMenu_Container.gameObject.activeSelf
				|| EggMenu_Container.gameObject.activeSelf
				|| (
					Component_NGUI_PremiumCurrencyMenu.s_menu != null
					&& Component_NGUI_PremiumCurrencyMenu.s_menu.activeSelf
				);
		}
	}

	/// <summary>
	/// Sets up the HUD for the loaded level. It first splits on event versus normal level
	/// (visibility, anchors, background, coroutines), then sets up the timed offer button, the goal
	/// star, the dragon book, the info bar and the star tally, then splits on challenge versus
	/// normal level. Steps later in the method override earlier ones, such as the first-win check
	/// hiding the info bar after its visibility was set.
	/// </summary>
	public void CurrentLevelReady()
	{
		bool isHome = Game.Instance.CurrentLevel.Data.IsAHomeArea;
		bool isEventLevel = Game.Instance.CurrentLevel.Data.IsEventLevel;

		// Exactly one of the two exit buttons is shown, chosen by whether the level is a home
		// area.
		Obj_HomeArea_ExitToWorldButton.SetActive(isHome);
		Obj_NormalLevel_ExitButton.SetActive(!isHome);

		//update button visibility
		Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();

		//hide chest entrance button
		Component_NGUI_VictoryChestsEntryButton.ShowChestHUD(false);

		// On an event level, the event entry button, the energy bar and the level reset button are
		// hidden, while the event progress bar, the gacha button and the countdown clock are
		// shown; other levels get the reverse.
		EventButton.gameObject.SetActive(!isEventLevel);
		UpdateEventButton();
		EventProgressBar.gameObject.SetActive(isEventLevel);
		Modal_LevelOptions.SetResetButtonEnabled(!isEventLevel);
		GachaButton.SetActive(isEventLevel);
		Obj_ChalicesEnergy.gameObject.SetActive(!isEventLevel);
		CountdownClock.gameObject.SetActive(isEventLevel);

		if (isEventLevel)
		{
			// Squashes the board background to 80% width and 108% height for the event art. For a
			// scale of (1, 1, 1) this gives (0.8, 1.08, 1).
			var newScale = Vector3.Scale(backgroundRenderer.transform.localScale, new Vector3(0.8f, 1.08f, 1f));
			backgroundRenderer.sprite = eventBackground;
			backgroundRenderer.transform.localScale = newScale;
			// The same scaled vector goes to Component_MaintainScale as well as to the transform,
			// so both hold the event-level scale.
			backgroundRenderer.GetComponent<Component_MaintainScale>().SetNewScale(newScale);

			GGEventDefinition currentEvent = Singleton<GGEventManager>.Instance.GetCurrentEvent();

			// Marks the event level as started only once, on the first entry.
			// UpdateTimedEventOfferButton reads this flag, so it runs after this.
			if (!Singleton<GGEventManager>.Instance.HasEventBeenStarted(currentEvent.GetLevelId()))
			{
				Singleton<GGEventManager>.Instance.AddLevelToStartedList(currentEvent.GetLevelId());
			}

			GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "success");

			// The shop button's vertical anchor offsets differ between event levels (211 to 401)
			// and other levels (389 to 569). UpdateAnchors applies the new offsets at once instead
			// of waiting for the next anchor pass.
			ShopButton.GetComponent<UISprite>().bottomAnchor.absolute = 211;
			ShopButton.GetComponent<UISprite>().topAnchor.absolute = 401;
			ShopButton.GetComponent<UISprite>().UpdateAnchors();

			LiveEventModal.Init(
				ScriptLocalization.Script.Thanksgiving_Event_Name,
				currentEvent.GetTimeUntilEventEnds().Ticks,
					currentEvent.GetResourceId(),
				currentEvent.GetRewardsIds(),
				currentEvent.GetRewardTierSegments()
			);

            EventProgressBar.SetEventCurrencyIcon(currentEvent.GetResourceId());

			Singleton<GGEventManager>.Instance.RefreshEventUI();
			ScoreLabel.gameObject.SetActive(false);

			CheckForGachaShopUnlock(true);
			InitGacha();

			// Started only for event levels; it ends itself when the event finishes or the backend
			// becomes unavailable.
			StartCoroutine(EventStatusChecker());

			CountdownClock.Init(currentEvent);
		}
		else
		{
			ShopButton.GetComponent<UISprite>().bottomAnchor.absolute = 389;
			ShopButton.GetComponent<UISprite>().topAnchor.absolute = 569;
			ShopButton.GetComponent<UISprite>().UpdateAnchors();

			ShowBanner(Game.Instance.CurrentLevel.Data.LevelBanner);

			// Only non-event levels poll; the handle is stored so HideEventButton can stop it
			// later.
			reconnectionPollEnumerator = PollForReconnection();
			StartCoroutine(reconnectionPollEnumerator);

			CheckToShowEventTeasers();
			Singleton<GGEventManager>.Instance.CheckForEventOverPopup();
		}
		// Runs after both branches, so on an event level it sees the started flag that was just
		// recorded.
		UpdateTimedEventOfferButton(isHome, isEventLevel);

		// Determines whether to show the To Win Panel goal star
		ToWinGoalStar.SetActive(Game.Instance.CurrentLevel.Data.HasWinCondition && !isEventLevel);

		Obj_DragonBookButton.SetActive(Menu_DragonBook.ShouldDragonBookButtonBeVisible);
		if( Obj_DragonBookButton.activeSelf )
		{
			Menu_DragonBook.ForceUpdatePIPCount();
		}

		// InfoBar init logic
		{
			ObjectInfoBar.ClearInfo();
			ObjectInfoBar.UpdateVisibilityOfInfoBarBasedOnCurrentState();
		}

		Label_Debug_CameraText.gameObject.SetActive(DEBUG.CameraDebugCoordsEnabled);
		Label_Debug_CameraState.gameObject.SetActive(DEBUG.CameraDebugStateEnabled);

		TryUpdateHomeStarTally();
		// With no levels won yet, the info bar, its toggle button and the scroll lock button are
		// hidden. This runs after the info bar visibility update, so it takes precedence over it.
		if (LevelDataManager.GetNumLevelsWon() == 0)
		{
			ObjectInforBar_Container.SetActive(false);
			ObjectInfoBar_ShowHideButton.SetActive(false);

			ScrollLockButton.gameObject.SetActive(false);
		}
		
        isChallengeLevel = Game.Instance.CurrentLevel.Data.IsChallenge;
        if (isChallengeLevel)
        {
			// The controller is set up first because the buy-time modal binds its callbacks next
			// and the analytics call below reads its TimeLeftInSeconds.
			Singleton<GGChallengeLevelController>.Instance.Init(Game.Instance.CurrentLevel.Data.ChallengeTimeLimit);

			ModalBuyTime.Init(Singleton<GGChallengeLevelController>.Instance.OnExtraTimePurchased, Singleton<GGChallengeLevelController>.Instance.OnExtraTimeCancelled);

			// The exit modal's three buttons map to opening the chest shop, opening the buy-time
			// popup, and leaving through the level options.
			ModalChallengeExit.Init(OnBuyItemsClicked_ChallengeExit, OnGetMoreTimeClicked_ChallengeExit, ExitAnyway);

            Component_NGUI_ModalChallengeIntro.Init(Game.Instance.CurrentLevel.Data);
            Component_NGUI_ModalChallengeIntro.gameObject.SetActive(true);

			GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "start", Singleton<GGChallengeLevelController>.Instance.TimeLeftInSeconds);
        }
		else
		{
			// Outside challenges the timer is hidden and the controller is disabled. The level
			// start tip and music are started here only on this path.
			LevelTimer.gameObject.SetActive(false);
			Singleton<GGChallengeLevelController>.Instance.SetAsDisabled();
			Game.Instance.CurrentLevel.ShowLevelStartTipAndStartMusic();
		}

		if (isHome)
		{
			Singleton<GGEventManager>.Instance.CheckToShowEventDoublePopup();
		}
    }

	/// <summary>
	/// Does nothing outside a challenge level. The time awarded is cast to int, so a value of 30.9
	/// shows as 30.
	/// </summary>
	public void ShowBuyTimePopup()
	{
		if(isChallengeLevel)
		{
			ModalBuyTime.SetBuyTimeData(Singleton<GGChallengeLevelController>.Instance.GetTimeBoostCost(), (int)Singleton<GGChallengeLevelController>.Instance.GetTimeAwarded());
			ModalBuyTime.gameObject.SetActive(true);

			GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "add_time", Singleton<GGChallengeLevelController>.Instance.TimeLeftInSeconds);
		}
	}

	/// <summary>
	/// Shown from LevelOptionsButtonClicked on challenge levels; also sends a "stuck" funnel event
	/// with the seconds left.
	/// </summary>
	public void ShowChallengeExit()
	{
		ModalChallengeExit.gameObject.SetActive(true);
		GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "stuck", Singleton<GGChallengeLevelController>.Instance.TimeLeftInSeconds);
	}

	/// <summary>
	/// Closes the exit modal before the buy-time modal opens, so only one is on screen.
	/// </summary>
	void OnGetMoreTimeClicked_ChallengeExit()
	{
		ModalChallengeExit.gameObject.SetActive(false);
		ShowBuyTimePopup();
	}

	void OnBuyItemsClicked_ChallengeExit()
	{
		ModalChallengeExit.gameObject.SetActive(false);
		Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.ChestShop);
	}

	/// <summary>
	/// Passing true makes LevelOptionsButtonClicked skip the challenge check and open the options
	/// modal, instead of reopening this exit modal.
	/// </summary>
	void ExitAnyway()
	{
		ModalChallengeExit.gameObject.SetActive(false);
		LevelOptionsButtonClicked(true);
	}

	/// <summary>
	/// Shows at most one dialog per call. It shows the teaser during the countdown, or the live
	/// promo once the event is live, each only once per event level id. The shown flag is set
	/// before the dialog opens, so the once-per-second poll does not show it again.
	/// </summary>
	void CheckToShowEventTeasers()
	{
		if (!Singleton<GGEventManager>.Instance.DoesCurrentAndActiveEventExist())
		{
			//there is no current or active event
			return;
		}

		GGEventDefinition currentEvent = Singleton<GGEventManager>.Instance.GetCurrentEvent();

		if (currentEvent.GetEventState() == GGEventDefinition.EventState.Countdown && !Singleton<GGEventManager>.Instance.HasEventBeenTeased(currentEvent.GetLevelId()) )
		{
			Singleton<GGEventManager>.Instance.SetLevelToTeaserShown(currentEvent.GetLevelId());

			GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "pre_event");

			ShowEventTeaser(
				ScriptLocalization.Script.Thanksgiving_Event_Name,
				true,
				GGEventDefinition.FormatTimeSpan(currentEvent.GetTimeUntilEventStarts()),
				null,
				null);
		}
		else if (currentEvent.GetEventState() == GGEventDefinition.EventState.Live && !Singleton<GGEventManager>.Instance.HasEventStartPromoBeenShown(currentEvent.GetLevelId()))
		{
			Singleton<GGEventManager>.Instance.SetEventStartPromoShown(currentEvent.GetLevelId());

			LiveEventModal.Init(
				ScriptLocalization.Script.Thanksgiving_Event_Name,
				currentEvent.GetTimeUntilEventEnds().Ticks,
				currentEvent.GetResourceId(),
				currentEvent.GetRewardsIds(),
				currentEvent.GetRewardTierSegments());

			GGEventProgress curProgress = currentEvent.GetEventProgress(Singleton<GGEventManager>.Instance.GetCurrentEventCurrency());
			// Caps the displayed tier at max level minus one: with a max level of 5 and a progress
			// level of 5, tier 4 is shown.
			LiveEventModal.SetProgress(Mathf.Min(curProgress.level, currentEvent.GetMaxLevel()-1), curProgress.progressInCurrentTier, curProgress.pointsInCurrentTier);

			LiveEventModal.Show(
				true,
				new Action(Singleton<GGEventManager>.Instance.EnterEvent),
				new Action(EventConfirmationCancelled));
		}
	}

	/// <summary>
	/// The button shows only when there is a current event, the event level has been started, the
	/// offer has not been bought, the event is current and active, and the player is in a home area
	/// or the event level. The countdown label is refreshed even when the button stays hidden.
	/// </summary>
	public void UpdateTimedEventOfferButton(bool isHome, bool isEventLevel)
	{
		GGEventDefinition currentEvent = Singleton<GGEventManager>.Instance.GetCurrentEvent();
		if (currentEvent != null)
		{
			var purchasedOffer = ShopSaveManager.DidPurchaseEventTimedOffer(Singleton<GGEventManager>.Instance.GetUniqueEventIdForTimedOffer());
			var eventStarted = Singleton<GGEventManager>.Instance.HasEventBeenStarted(currentEvent.GetLevelId());
			EventTimedOfferButton.SetActive(eventStarted && !purchasedOffer && Singleton<GGEventManager>.Instance.DoesCurrentAndActiveEventExist() && (isHome || isEventLevel));
			EventTimedOfferButton.GetComponentInChildren<UILabel>(true).text = GGEventDefinition.FormatTimeSpanWithUnits(currentEvent.GetTimeUntilEventEnds());
		}
		else
		{
			EventTimedOfferButton.SetActive(false);
		}
	}

	public void ShowEventOverPopup(SaveData_Event eventSaveData)
	{
		LiveEventModal_EventOver.InitEventEnd(eventSaveData);
		LiveEventModal_EventOver.transitioner.Show();
	}

	public void ShowEventDoublePopup(string eventName, string[] rewardIds, int[] tierSegments, int eventProgress)
	{
		LiveEventModal_DoubleItems.InitDoubleItems(eventName, rewardIds, tierSegments, eventProgress);
		LiveEventModal_DoubleItems.transitioner.Show();
	}

	/// <summary>
	/// Strictly greater than 55 healed cells: 55 keeps the shop locked and 56 unlocks it.
	/// </summary>
	public static bool IsShopUnlocked()
	{
		return Singleton<Board>.Instance.GetHealedCellCount() > 55;
	}

	/// <summary>
	/// Takes the goal from the currently open goal panel's index. It returns if that goal cannot be
	/// skipped, and otherwise charges its gem cost and skips it, or shows the not-enough-premium
	/// prompt when the player cannot afford it.
	/// </summary>
	public void SkipQuest()
	{
		Goal activeGoal = Game.Instance.CurrentLevel.Data.ActiveStarGoals[m_activeGoalInfoPanel];
        if (!activeGoal.CanPayToSkip)
        {
            return;
        }

        if (Currencies.CanAfford(CurrencyID.Premium, activeGoal.SkipCostGems))
        {
			Currencies.Charge(CurrencyID.Premium, activeGoal.SkipCostGems);
			activeGoal.Skip();
		}
		else
		{
			Currencies.ShowNotEnoughPremiumCurrency();
		}
	}

	/// <summary>
	/// Strictly greater than 30 healed cells, so the gacha unlocks before the shop, which needs
	/// more than 55.
	/// </summary>
	public static bool IsGachaUnlocked()
	{
		return Singleton<Board>.Instance.GetHealedCellCount() > 30;
	}

	/// <summary>
	/// Sets both buttons from the current healed-cell count. EventStatusChecker calls this every
	/// second, so they appear mid-level as cells heal.
	/// </summary>
	void CheckForGachaShopUnlock(bool isInitialSetup = false)
	{
		ShopButton.SetActive(IsShopUnlocked());

		GachaButton.SetActive(IsGachaUnlocked());
	}
	
	/// <summary>
	/// Adds a UI transition component to each of four dialogs at runtime and assigns it to that
	/// dialog's field, then reparents the shop grids and labels. Goal popups are prepared here
	/// before any goal feedback can use them.
	/// </summary>
	void Awake()
	{
		ObjectInfoBar = GetComponent<Component_ObjectInfoBar>();
		InitGoalProgressPopups();
		// The tip dialog, the dupe offer, the daily quest and the alarm offer show and hide by their
		// own objects, hidden until shown.
		TomeTipWindowComponent.m_transitioner = TomeTipWindowComponent.gameObject.AddComponent<Component_NGUI_UITransition>();
		Modal_ProgressionDupeOffer.transitioner = Modal_ProgressionDupeOffer.gameObject.AddComponent<Component_NGUI_UITransition>();
		DailyQuestModal.transition = DailyQuestModal.gameObject.AddComponent<Component_NGUI_UITransition>();
		TimedBonusModal.m_transitioner = TimedBonusModal.gameObject.AddComponent<Component_NGUI_UITransition>();
		// Each shop's rows sit in its container and hide with it.
		ShopMenu_Grid.transform.SetParent(ShopMenu_Container.transform, false);
		EggMenu_Grid.transform.SetParent(EggMenu_Container.transform, false);
		LayOutLabels();
	}

	/// <summary>
	/// The labels that the HUD and its dialogs hide with their containers sit in them.
	/// </summary>
	void LayOutLabels()
	{
		TomeTipWindowComponent.m_label_textWide.transform.SetParent(TomeTipWindowComponent.m_obj_textWide.transform, false);
		TomeTipWindowComponent.m_label_textNarrow.transform.SetParent(TomeTipWindowComponent.m_obj_textNarrow.transform, false);
		TomeTipWindowComponent.m_label_pageCount.transform.SetParent(TomeTipWindowComponent.m_obj_pageCount.transform, false);
		Universal_Goals_GoalTitle.transform.SetParent(Universal_Goals_InfoPanel.transform, false);
		Universal_Goals_ObjectiveCount.transform.SetParent(Universal_Goals_InfoPanel.transform, false);
		Universal_Goals_GoalText.transform.SetParent(Universal_Goals_InfoPanel.transform, false);
		Universal_Goals_RewardItemName.transform.SetParent(Universal_Goals_RewardContainerObj.transform, false);
		Universal_Goals_RewardContainerObj.transform.SetParent(Universal_Goals_InfoPanel.transform, false);
		SkipQuestCostLabel.transform.SetParent(SkipQuestPanel.transform, false);
		SkipQuestPanel.transform.SetParent(Universal_Goals_InfoPanel.transform, false);
		FogGoals_GoalText.transform.SetParent(FogGoals_InfoPanel.transform, false);
		FogGoals_ObjectiveCount.transform.SetParent(FogGoals_InfoPanel.transform, false);
		ObjectInfoBar.m_nameLabel.transform.SetParent(ObjectInforBar_Container.transform, false);
		ObjectInfoBar.m_levelLabel.transform.SetParent(ObjectInforBar_Container.transform, false);
		ObjectInfoBar.m_descriptionLabel.transform.SetParent(ObjectInforBar_Container.transform, false);
		Label_DragonBook_PipCount.transform.SetParent(DragonBook_Pip.transform, false);
		BuildButton_PipCount.transform.SetParent(BuildButton_Pip.transform, false);
		BuildButton_PremiumPipCount.transform.SetParent(BuildButton_PremiumPip.transform, false);
		ShopButton_PipCount.transform.SetParent(ShopButton_Pip.transform, false);
		ShopButton_PremiumPipCount.transform.SetParent(ShopButton_PremiumPip.transform, false);
		EggShopButton_PipCount.transform.SetParent(EggShopButton_Pip.transform, false);
		EggShopButton_PremiumPipCount.transform.SetParent(EggShopButton_PremiumPip.transform, false);
		BringHomeMenu_SelectedObjectCount.transform.SetParent(BringHomeMenu_Container.transform, false);
		DailyQuestModal.timeRemainingLabel.transform.SetParent(DailyQuestModal.timeRemainingContainer.transform, false);
	}

	/// <summary>
	/// Checks the event every second on event levels. When the event is finished or the backend is
	/// unavailable, it shows a one-button modal whose button loads the world map, and then stops.
	/// </summary>
	IEnumerator EventStatusChecker()
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);

			CheckForGachaShopUnlock();

			if (Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventState() == GGEventDefinition.EventState.Finished)
			{
				GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "over");

				// The generic event-over modal is shown only when CheckForEventOverPopup returns
				// false.
				if(!Singleton<GGEventManager>.Instance.CheckForEventOverPopup())
				{
					GuiManager.ShowModal_1Button(
						string.Format(ScriptLocalization.Script.Event_Title, ScriptLocalization.Script.Thanksgiving_Event_Name),
						ScriptLocalization.Script.Event_Event_Over_Popup_Desc,
						ScriptLocalization.Script.Button_Okay,
						true,
						new Action(Game.Instance.Request_LoadWorldMap));
				}

				yield break;
			}
			else if (!GGServices.GetGameBackendService().IsAvailable)
			{
				GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "offline");

				GuiManager.ShowModal_1Button(
					string.Format(ScriptLocalization.Script.Event_Title, ScriptLocalization.Script.Thanksgiving_Event_Name),
					ScriptLocalization.Script.Event_Offline_Popup_Desc,
					ScriptLocalization.Script.Button_Okay,
					true,
					new Action(Game.Instance.Request_LoadWorldMap));

				yield break;
			}
		}
	}

	/// <summary>
	/// Passes this level's own button and dialogs to the static OpenEvent shared with other
	/// screens.
	/// </summary>
	public void EventButtonClicked()
	{
		OpenEvent(EventButton, LiveEventModal, EventTeaserDialog);
	}

	/// <summary>
	/// The event button's tap, in a level and on the world map, with that screen's button and dialogs.
	/// </summary>
	public static void OpenEvent(EventButton eventButton, Component_NGUI_ModalLiveEvent liveEventModal, Modal_EventEntry eventTeaserDialog)
	{
		// An offline button ignores taps entirely, with no analytics sent.
		if (eventButton.GetIsOffline())
		{
			return;
		}

		GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "click");

		GGEventDefinition currentEvent = Singleton<GGEventManager>.Instance.GetCurrentEvent();
		// Countdown shows the teaser, Live shows the event modal with enter and cancel actions,
		// and Finished shows a plain modal with no action, so the player stays on the current
		// screen. Any other state does nothing beyond the click event.
		switch (currentEvent.GetEventState())
		{
			case GGEventDefinition.EventState.Countdown:
				{
					GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "pre_event");

					eventTeaserDialog.Show(
						ScriptLocalization.Script.Thanksgiving_Event_Name,
						true,
						GGEventDefinition.FormatTimeSpan(currentEvent.GetTimeUntilEventStarts()),
						null,
						null);
					break;
				}
			case GGEventDefinition.EventState.Live:
				{

					liveEventModal.Init(
						ScriptLocalization.Script.Thanksgiving_Event_Name,
						currentEvent.GetTimeUntilEventEnds().Ticks,
						currentEvent.GetResourceId(),
						currentEvent.GetRewardsIds(),
						currentEvent.GetRewardTierSegments());

					GGEventProgress curProgress = currentEvent.GetEventProgress(Singleton<GGEventManager>.Instance.GetCurrentEventCurrency());
					// Same clamp as in CheckToShowEventTeasers: the shown tier never exceeds max
					// level minus one.
					liveEventModal.SetProgress(Mathf.Min(curProgress.level, currentEvent.GetMaxLevel()-1), curProgress.progressInCurrentTier, curProgress.pointsInCurrentTier);

					liveEventModal.Show(
						true,
						new Action(Singleton<GGEventManager>.Instance.EnterEvent),
						new Action(EventConfirmationCancelled));
					break;
				}
			case GGEventDefinition.EventState.Finished:
				{
					GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "over");

					GuiManager.ShowModal_1Button(
						string.Format(ScriptLocalization.Script.Event_Title, ScriptLocalization.Script.Thanksgiving_Event_Name),
						ScriptLocalization.Script.Event_Event_Over_Popup_Desc,
						ScriptLocalization.Script.Button_Okay
					);
					break;
				}
		}
	}

    /// <summary>
    /// Pass-through so other code can open this level's teaser dialog with its own callbacks.
    /// </summary>
    public void ShowEventTeaser(string eventName, bool isTeaser, string timeRemaining, Action enterLevelCallback, Action cancelCallback)
	{
		EventTeaserDialog.Show(eventName, isTeaser, timeRemaining, enterLevelCallback, cancelCallback);
	}

	/// <summary>
	/// Static so the static OpenEvent can bind it as the cancel action.
	/// </summary>
	static void EventConfirmationCancelled()
	{
		GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "confirm_cancel");
	}

	/// <summary>
	/// Runs every second on non-event levels until HideEventButton stops it. It rechecks the
	/// teasers and the event-over popup, and rebuilds the event button once it is offline but the
	/// backend is back.
	/// </summary>
	IEnumerator PollForReconnection()
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);

			CheckToShowEventTeasers();
			Singleton<GGEventManager>.Instance.CheckForEventOverPopup();

			// Reinitialises only on the offline-to-available transition, not on every tick.
			if (EventButton.GetIsOffline() && GGServices.GetGameBackendService().IsAvailable)
			{
				UpdateEventButton();
			}
		}
	}

	/// <summary>
	/// If an event is current and active, the button is set up for it. Otherwise it goes into its
	/// offline look when the manager says so, or else it is hidden.
	/// </summary>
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
	/// Stops the reconnection poll first, so it cannot re-show the button through UpdateEventButton
	/// after it is hidden.
	/// </summary>
	public void HideEventButton()
	{
		if (reconnectionPollEnumerator != null)
		{
			StopCoroutine(reconnectionPollEnumerator);
		}

		EventButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets up the gacha shop with the current event's currency id and the gacha definition; called
	/// only on event levels.
	/// </summary>
	void InitGacha()
	{
		GachaShop.Init(
			Singleton<GGEventManager>.Instance.GetCurrentEvent().GetResourceId(),
			GGGachaManager.GetGachaDefinition());
	}
	
	public void OpenGacha()
	{
		GachaShop.Show();
	}
	
	/// <summary>
	/// Activates each popup but sets its alpha to 0, leaving it live but invisible until Show is
	/// called; null entries are skipped.
	/// </summary>
	void InitGoalProgressPopups()
	{
		foreach (Component_NGUI_GoalProgressPopup popup in GoalProgressPopups)
		{
			if (popup == null)
			{
				continue;
			}
			popup.gameObject.SetActive(true);
			popup.GetComponent<UIWidget>().alpha = 0;
		}
	}

	/// <summary>
	/// Records this level on the Android back path before requesting the world map.
	/// </summary>
	public void Event_WorldMapButtonClicked()
	{
		GGAnalyticsHelper.SendUIEvent("InLevel", "WorldMapButton");
		AndroidBackPathItem.AddLevel(Game.Instance.CurrentLevel.Data.LevelID);
		Game.Instance.Request_LoadWorldMap();
	}

	/// <summary>
	/// On a challenge level this opens the challenge exit modal instead, unless the caller passes
	/// true, as ExitAnyway does.
	/// </summary>
	public void LevelOptionsButtonClicked( bool challengePurchaseRejected = false )
	{
		if (isChallengeLevel && !challengePurchaseRejected)
		{
			ShowChallengeExit();
			return;
		}

		GGAnalyticsHelper.SendUIEvent("InLevel", "LevelOptionsButton");
		BouncingArrow.Disable(HelpArrowTypeID.ExitLevel);
		Modal_LevelOptions.Show();
	}

	public void DevConsoleButtonClicked()
	{
		GGAnalyticsHelper.SendUIEvent("InLevel", "DevConsoleButton");
		DeveloperConsole.ShowConsoleButtonPressed = true;
	}

	public void ObjectInfoActionButtonClicked()
	{
		GGAnalyticsHelper.SendUIEvent("InLevel", "ObjectInfo");
		ObjectInfoBar.TryTriggerObjectAction();
	}

	/// <summary>
	/// Opens the event modal with no enter or cancel actions, as an info view, or hides it if it is
	/// already open.
	/// </summary>
	public void ToggleEventInfoPanel()
	{
		if (LiveEventModal.gameObject.activeSelf)
		{
			LiveEventModal.Hide();
		}
		else
		{
			GGAnalyticsHelper.SendUIEvent("event", "event_info");
			LiveEventModal.Show(false, null, null);
		}
	}

	public void Goal1_InfoPanelToggle()
	{
		ToggleGoalInfoPanel(0);
	}

	public void Goal2_InfoPanelToggle()
	{
		ToggleGoalInfoPanel(1);
	}

	public void Goal3_InfoPanelToggle()
	{
		ToggleGoalInfoPanel(2);
	}

	/// <summary>
	/// Tapping the goal that is already open closes the panel and resets the index to -1. Tapping
	/// another goal fills the panel for that index, shows it and hides the to-win panel. For
	/// example, with goal 0 open, tapping goal 1 switches the panel to it, and tapping goal 1 again
	/// closes it.
	/// </summary>
	public void ToggleGoalInfoPanel( int index )
	{
		if (m_activeGoalInfoPanel == index)
		{
			m_activeGoalInfoPanel = k_NO_ACTIVE_GOAL_PANEL;
			Universal_Goals_InfoPanel.SetActive(false);
		}
		else
		{
			m_activeGoalInfoPanel = index;
			GoalManager.SetGoalInfoPanelTextAndState( index );
			Universal_Goals_InfoPanel.SetActive(true);

			ToWinPanel.Hide();
		}
	}


	/// <summary>
	/// If the panel is hidden, it is shown and filled. If it is visible for the same area, nothing
	/// changes. If it is visible for a different area, its text is replaced.
	/// </summary>
	public void TryShowFogGoalInfoPanel(Component_FogArea fogArea)
	{
		if (!FogGoals_InfoPanel.activeSelf)
		{
			FogGoals_InfoPanel.SetActive(true);
		}
		else if (m_currentFogAreaForGoalPanel == fogArea)
		{
			return;
		}
		
		m_currentFogAreaForGoalPanel = fogArea;
		FogGoals_GoalText.text = fogArea.m_fogGoal.Text;
		FogGoals_ObjectiveCount.text = fogArea.m_fogGoal.CountLabelText;
	}

	// Called as a callback, when re-opening the Inventory from the Premium Land
	// info panel
	public void CompletePremiumLandPurchase()
	{
		// Acts only in a home area, and only when the board has a premium fog area to unfog.
		if ( Game.InAHomeArea )
		{
			Component_FogArea premiumFogArea = Singleton<Board>.Instance.m_fogMap.GetPremiumFogArea();
			if (premiumFogArea != null)
			{
				premiumFogArea.Unfog();
			}
		}
	}

	// Called as a callback, when re-opening the Inventory from the Premium Land
	// info panel
	public void CompletePremiumLandPurchase2()
	{
		if ( Game.InAHomeArea )
		{
			Component_FogArea premiumFogArea = Singleton<Board>.Instance.m_fogMap.GetPremiumFogArea2();
			if (premiumFogArea != null)
			{
				premiumFogArea.Unfog();
			}
		}
	}



	/// <summary>
	/// Does nothing while the premium land panel is already visible, so repeated taps do not
	/// restart it or replay the sound.
	/// </summary>
	public void TryShowPremiumLandFogGoalInfoPanel(bool isGoalComplete, string premiumLandId)
	{
		if (!FogGoals_PremiumLand_InfoPanel.activeSelf)
        {
            FogGoals_PremiumLand_InfoPanel.GetComponent<Component_NGUI_PremiumLand>().ShowForPremiumLandId(premiumLandId, isGoalComplete);

            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random);
		}
	}

	/// <summary>
	/// After the panel is hidden, the next TryShowFogGoalInfoPanel refills it even for the same
	/// area, because the hidden-panel branch always continues into the fill.
	/// </summary>
	public void FogGoalInfoPanelClicked()
	{
		FogGoals_InfoPanel.SetActive(false);
	}

	/// <summary>
	/// Ignored when no goal panel is open.
	/// </summary>
	public void GoalInfoPanelClicked()
	{
		if( m_activeGoalInfoPanel == k_NO_ACTIVE_GOAL_PANEL )
		{
			return;
		}
		HideGoalInfoPanel( m_activeGoalInfoPanel );
	}

	/// <summary>
	/// Only opens: when the index is already the open one, nothing happens, so it never closes the
	/// panel the way ToggleGoalInfoPanel does.
	/// </summary>
	public void ShowGoalInfoPanel( int index )
	{
		if( m_activeGoalInfoPanel != index )
		{
			ToggleGoalInfoPanel( index );
		}
	}

	/// <summary>
	/// Closes the goal panel and clears the active index whenever the panel object is active,
	/// whichever goal it shows.
	/// </summary>
	public void HideGoalInfoPanel( int index )
	{
		if( Universal_Goals_InfoPanel.activeSelf )
		{
			Universal_Goals_InfoPanel.SetActive(false);
			m_activeGoalInfoPanel = k_NO_ACTIVE_GOAL_PANEL;
		}
	}


	public void ToWinGoal_InfoPanelToggle()
	{
		if (ToWinPanel.gameObject.activeSelf)
		{
			ToWinPanel.Hide();
		}
		else
		{
			ToWinPanel.Show();
		}			
	}

	/// <summary>
	/// Toggling the already-open index closes the goal panel and clears the index before the to-win
	/// panel opens.
	/// </summary>
	public void ShowToWinInfoPanel()
	{
		if (m_activeGoalInfoPanel != k_NO_ACTIVE_GOAL_PANEL)
		{
			ToggleGoalInfoPanel( m_activeGoalInfoPanel );
		}

		ToWinPanel.Show();
	}

	public void HideToWinInfoPanel()
	{
		ToWinPanel.Hide();
	}

	public bool SupportsGoal( int goalUIIndex )
	{
		// True when uiIndex is within the goal button array. With 3 buttons, indices 0 to 2 are
		// supported; a goal without a button (a fog goal's -1) is not.
		if( goalUIIndex >= 0 && GoalButtons_Empty.Length >= goalUIIndex + 1 )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Goals with an index outside the button arrays get no feedback; otherwise the feedback starts
	/// only when playProgressFeedback is set.
	/// </summary>
	public void GoalProgressedButNotComplete( int uiIndex, bool playProgressFeedback, Goal goal )
	{
		if( !SupportsGoal( uiIndex ) )
		{
			return;
		}

		if( playProgressFeedback )
		{
			StartCoroutine( Pause_ActivateGoalProgressed_Feedback( uiIndex, goal ) );
		}
	}

	/// <summary>
	/// After 1.5 seconds it refreshes the open panel if it shows this goal, shows the progress
	/// popup, plays a sound and spawns particles on the empty goal button. It stops if the goal has
	/// become null meanwhile.
	/// </summary>
	IEnumerator Pause_ActivateGoalProgressed_Feedback( int uiIndex, Goal goal )
	{
		yield return new WaitForSeconds( 1.5f );
		if ( goal == null )
		{
			yield break;
		}

		if( m_activeGoalInfoPanel == uiIndex )
		{
			GoalManager.SetGoalInfoPanelTextAndState( uiIndex );
		}
		GoalProgressPopups[ uiIndex ].Show( goal.CountLabelText, goal.Complete );

		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_QuestProgressed, 1f );
        Globals.CreateUIParticles("ParticleRoot_GoalProgressUI", GoalButtons_Empty[ uiIndex ]);
	}

	//  (if the delay is 0, the callback will be called in the next frame)
	public void CompleteGoal( int uiIndex, Goal goal, float delay )
	{
		if( !SupportsGoal( uiIndex ) )
		{
			return;
		}
		StartCoroutine( Pause_ActivateGoalCompleteFeedback( uiIndex, goal, delay ) );
	}

	/// <summary>
	/// Waits for delay, then runs the completion feedback. If the level has a goal reward prefab,
	/// it drops the reward 1.5 seconds later. In a home area it then updates the star tally 1.5
	/// seconds after that. With a delay of 0.5 in a home area with a reward prefab, that is 0.5s,
	/// 2.0s and 3.5s. A null goal after any wait ends the sequence.
	/// </summary>
	IEnumerator Pause_ActivateGoalCompleteFeedback( int uiIndex, Goal goal, float delay )
	{
		yield return new WaitForSeconds( delay );
		if ( goal == null )
		{
			yield break;
		}

		// Once the level is complete, the button swap, popup, sound and particles are skipped, but
		// the reward drop and tally update still run.
		if (Game.Instance.CurrentLevel.State != LevelStateID.Complete)
		{
			GoalButtons_Full [uiIndex].SetActive(true);
			GoalButtons_Empty[uiIndex].SetActive(false);

			if (m_activeGoalInfoPanel == uiIndex)
			{
				GoalManager.SetGoalInfoPanelTextAndState(uiIndex);
			}
			GoalProgressPopups[uiIndex].Show(goal.CountLabelText, goal.Complete);

			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_QuestComplete, 1f);
			Globals.CreateUIParticles("ParticleRoot_GoalCompleteUI", GoalButtons_Full[uiIndex]);

			// The goal here has not been destroyed yet
		}

		if (Game.Instance.CurrentLevel.Data.GoalRewardPrefab != null)
		{
			yield return new WaitForSeconds(1.5f);
			if (goal == null)
			{
				yield break;
			}

			goal.DropReward();
		}

		if (Game.InAHomeArea)
		{
			yield return new WaitForSeconds(1.5f);
			if (goal == null)
			{
				yield break;
			}

			TryUpdateHomeStarTally(true);
		}
	}
	
	#endregion

	#region BringHomeMenu Logic
	/// <summary>
	/// At level end the completion banner is hidden, then exactly one path runs: challenge victory,
	/// the bring-home menu with the chest button, or finishing the bring-home step straight away.
	/// </summary>
	public static void SetUpBringHomeMenuState()
	{
		Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner.SetActive(false);

		if(Singleton<InLevel_UIEventHandler>.Instance.isChallengeLevel)
		{
			ShowChallengeComplete();
		}
		else if (ShouldShowBringHomeMenu())
		{
			Component_NGUI_BringHomeMenu.TriggerBringHomeMenu();
			Component_NGUI_VictoryChestsEntryButton.ShowChestHUD(true);
		}
		else
		{
			Game.Instance.CurrentLevel.BringHomeMenuDone();
		}
	}

	public static void ShowChallengeComplete()
	{
		Singleton<InLevel_UIEventHandler>.Instance.ChallengeVictory.Init(Game.Instance.CurrentLevel.Data.ChallengeReward);
		Singleton<InLevel_UIEventHandler>.Instance.ChallengeVictory.gameObject.SetActive(true);

		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_ShowChallengeRewards, 1f);
		GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "victory", Singleton<GGChallengeLevelController>.Instance.TimeLeftInSeconds);
	}

	/// <summary>
	/// True only for levels with pick-and-choose rewards, and only once rewards have been unlocked.
	/// </summary>
	static bool ShouldShowBringHomeMenu()
	{
		if(!Game.Instance.CurrentLevel.Data.HasPickAndChooseRewards)
		{
			return false;
		}

		return LevelDataManager.UnlockedRewardsYet();
	}


	// Button callback
	public void DoneWithBringHomeMenuClicked()
	{
		// Saves the chosen items, tracks purchases, hides the menu, then tells the level the
		// bring-home step is done, in that order.
		GGAnalyticsHelper.SendUIEvent("BringHomeMenu", "DoneWithBringHomeMenu");

		// Save the currently accepted items to disk
		SaveLoad.SaveBringHomeItems();
		Component_NGUI_BringHomeMenu.TrackSelectedPurchases();
		Component_NGUI_BringHomeMenu.HideMenu();
		Game.Instance.CurrentLevel.BringHomeMenuDone();
	}
	
	/// <summary>
	/// Strips the HUD for the win screen. The discuss button is touched only when its singleton
	/// exists and has a container.
	/// </summary>
	public void HideNonLevelWinUI()
	{
		Obj_ShopButton.SetActive(false);
		Obj_BuildButton.SetActive(false);
		Obj_HomeArea_ExitToWorldButton.SetActive(false);
		Obj_NormalLevel_ExitButton.SetActive(false);
		Obj_DragonBookButton.SetActive(false);
		// This may be too fragile.  But I want to use the exsiting Show/Hide logic of this button.
		if( Singleton<Discuss_Button>.Exists && Singleton<Discuss_Button>.Instance.ButtonContainerObj != null )
		{
			Singleton<Discuss_Button>.Instance.ButtonContainerObj.SetActive(false);	
		}
		ScoreLabel.gameObject.SetActive(false);

		foreach( GameObject go in GoalStarNewLabels )
		{
			go.SetActive(false);
		}

		ObjectInfoBar_ShowHideButton.SetActive(false);
		ObjectInforBar_Container.SetActive(false);
		TomeTipContainer.SetActive(false);

		// Also stops the reconnection poll, so the event button cannot reappear during the win
		// screen.
		HideEventButton();

		Obj_Bar_Coins.SetActive(false);
		Obj_Bar_Stone.SetActive(false);
		Obj_ChalicesEnergy.SetActive(false);

		Obj_PointsArea.SetActive(false);

		ScrollLockButton.gameObject.SetActive(false);

		Singleton<HUDButtonSpotManager>.Instance.HideAll();

		foreach( GameObject go in GoalButtons_Empty )
		{
			go.SetActive(false);
		}
		foreach( GameObject go in GoalButtons_Full )
		{
			go.SetActive(false);
		}

		ModalChallengeLevelsShopTutorial.Hide();
	}

	#endregion

	/// <summary>
	/// TimedBonusModal received its transition component in Awake.
	/// </summary>
	public void ShowTimedBonusObjectOffer(GGAlarmClock alarmClock, float timeRemaining)
	{
		TimedBonusModal.Show( alarmClock, timeRemaining );
	}

	//Subscriptions
	public void ShowDailyPassConfirmation(PremiumCurrencyPackDefinition def)
	{
		Modal_DailyPassConfirm.ShowForSubscription(def);
	}

	//this will slide in a banner, which fades in a text label
	public void ShowBanner(string text)
	{
		// The text is set before the transition starts, so the banner appears with the new label.
		HeadlineGeneric_Label.text = text;
		HeadlineGeneric_Transitioner.Show(false);
    }

	/// <summary>
	/// Reads the level's completed-goal count into the body text by replacing "{0}"; with 7 stars
	/// the placeholder becomes "7".
	/// </summary>
	public void StarTallyTapped()
	{
		int starTally = Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains;
		
		string bodyText = ScriptLocalization.Script.Dialog_CampStarTally_Body;
		bodyText = bodyText.Replace("{0}", starTally.ToString());
		
		GuiManager.ShowModal_1Button(
			ScriptLocalization.Script.Dialog_LevelStarsEarned_Title,
			bodyText,
			ScriptLocalization.Script.Button_Sweet
			,true
			,"Tutorial_GoalStar",true
		);
	}

	/// <summary>
	/// Public entry point to the private tally update; feedback is off unless requested.
	/// </summary>
	public void ForceUpdateHomeStarTally(bool playFeedback = false)
	{
		TryUpdateHomeStarTally(playFeedback);
	}

	/// <summary>
	/// Hides the tally outside home areas or when no goals are complete. Otherwise it shows the
	/// count, and with playFeedback it also plays the rays, a sound and a punch-scale on the label.
	/// </summary>
	void TryUpdateHomeStarTally(bool playFeedback = false)
	{
		if (!Game.InAHomeArea || Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains == 0)
		{
			StarTally_Obj.SetActive(false);
			return;
		}

		StarTally_Obj.SetActive(true);
		StarTally_Label.text = Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains.ToString();

		if (playFeedback)
		{
			StarTally_RaysTransitioner.Show();
			Singleton<AudioManager>.Instance.PlayAtGui(Singleton<AudioManager>.Instance.SFX_HomeStarCountIncreased, StarTally_Obj);
			Tween.PunchScale(StarTally_Label.gameObject, "PunchStarTally");
		}
	}

	public void OpenEventTimedOffer()
	{
		// Passes the current offer, the event currency id and the localized cost of the timed
		// event offer pack.
		EventTimedOfferModal.Show(Singleton<GGEventManager>.Instance.GetCurrentOffer(), Singleton<GGEventManager>.Instance.GetCurrentEvent().GetResourceId(), PremiumCurrencyPackDefinition.GetTimedEventOffer().LocalizedCost);
	}

	public void ShowTimedBundle(BrataRen.MergeDragons.BundleData bundleData)
	{
		ModalTimedBundle.Show(bundleData);
	}

	public void ShowChallengeLevelsShopTutorialBackground()
	{
		// HideNonLevelWinUI also hides this background.
		ModalChallengeLevelsShopTutorial.Show();
	}

	public void HideChallengeLevelsShopTutorialBackground()
	{
		ModalChallengeLevelsShopTutorial.Hide();
	}

	public void ShowProgressionDupeOffer(DrawnObject glassCase, GameObject itemInsideCase)
	{
		// The dupe offer's transition component is added in Awake.
		Modal_ProgressionDupeOffer.Show(glassCase, itemInsideCase);
	}
}
