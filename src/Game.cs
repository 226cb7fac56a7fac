/*
 * Runs the game's startup, its moves between the world map and levels, and its saving. Awake sets
 * up services, the cloud save callback and ads. Update starts the data-loading coroutine once, and
 * after it finishes, dispatches on GameState. A scene change saves state first, then sets a
 * loading GameState, then marks m_currentScene as SCENE_SWITCH and asks Unity for the new scene.
 * OnLevelWasLoaded sets m_currentScene back to a real scene, which lets the Update_Finish methods
 * complete the change on the next Update. State is also saved on pause and shutdown. The class
 * shows the notification and rating prompts as well.
 */
using System;
using System.Collections;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.Version;
using I2.Loc;
using UnityEngine;
using GameBackend = BrataRen.Framework.Services.GameBackend;

/// <summary>
/// Scene-spanning controller; most other code reaches it through the static Instance and the static
/// state flags below.
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// Assigned first thing in Awake; the static properties below dereference it without a null
    /// check, so they are only usable after Awake has run.
    /// </summary>
    public static Game Instance;
    /// <summary>
    /// Shared scene state: set to LoadingLevel or LoadingWorldMap when a change is requested, and
    /// to InLevel or WorldMap once the matching Update_Finish method completes; Update and
    /// LateUpdate branch on it.
    /// </summary>
    public static GameStateID GameState;
    /// <summary>
    /// True from PreSceneChange until SceneChangeCleanup finishes the change, including changes
    /// that skip saving.
    /// </summary>
    public static bool IsChangingScenes;
    /// <summary>
    /// Set by RunShutdownTasks and never cleared in this class.
    /// </summary>
    public static bool IsShuttingDown;

    /// <summary>
    /// Starts as SCENE_SWITCH, so SaveCurrentSceneAndPlayerData does nothing before the first scene
    /// has loaded; it is SCENE_SWITCH again during every load until OnLevelWasLoaded fills it in.
    /// </summary>
    public SceneID m_currentScene = SceneID.SCENE_SWITCH;
    /// <summary>
    /// Recorded by LoadUnityScene so SceneChangeCleanup knows whether the scene just left was a
    /// level.
    /// </summary>
    public SceneID m_previousScene;
    /// <summary>
    /// Set at the end of Coroutine_LoadGameData; until then Update does nothing but start loading,
    /// and the cloud save callback does not sync.
    /// </summary>
    public bool m_gameDataLoaded;
    /// <summary>
    /// Guard so the load coroutine is started on the first Update only.
    /// </summary>
    public bool m_gameDataStartedLoading;

    public float m_loadProgress;
    public const float k_loadProgressInc = 1f/26f;

    /// <summary>
    /// Written by LoadLevel and read by Update_FinishLevelLoad once the level scene has arrived.
    /// </summary>
    private string m_nextLevelID = string.Empty;
    public string GamePreviouslyExitedOnLevelID = string.Empty;

    /// <summary>
    /// Filled when a home area finishes loading; while it stays empty, Request_LoadHome cannot load
    /// a home.
    /// </summary>
    public string m_mostRecentHomeID = string.Empty;
    public string m_levelIDJustCompletedForFirstTime = string.Empty;

    public string m_levelJustWon = string.Empty;
    /// <summary>
    /// Updated by Update_FinishLevelLoad even when the level fails to load.
    /// </summary>
    public string m_mostRecentLevelID = string.Empty;

    /// <summary>
    /// One-shot request read by TrySaveLevel_OrResetCompletedLevel: instead of saving, the level's
    /// save files are deleted, and then the flag is cleared.
    /// </summary>
    public bool DeleteCurrentLevel;

    /// <summary>
    /// Null on the world map and after a failed level load; the static In* properties and
    /// IsSimulationPaused check for that.
    /// </summary>
    public Level CurrentLevel;

    /// <summary>
    /// Limits the update-available dialog to once per run, although OnLevelWasLoaded checks on
    /// every scene load.
    /// </summary>
    private bool hasShownUpdateMessage;

    public Camera UIVFX_Camera;

    public GGCloudSave CloudSave;
    public GGNotifications Notifications;
    public DailyQuestManager DailyQuestManager;

    public static bool InLevelOrHome
    {
        get { return InAHomeArea || InAwayLevel; }
    }
    public static bool InAwayLevel
    {
        get { return (Instance.CurrentLevel != null) && Instance.CurrentLevel.Data.IsALevel; }
    }
    public static bool InAHomeArea
    {
        get { return (Instance.CurrentLevel != null) && Instance.CurrentLevel.Data.IsAHomeArea; }
    }

    public static bool InAnEventArea
    {
        get { return (Instance.CurrentLevel != null) && Instance.CurrentLevel.Data.IsEventLevel; }
    }

    public static bool InAChallengeArea
    {
        get { return (Instance.CurrentLevel != null) && Instance.CurrentLevel.Data.IsChallenge; }
    }

    public static bool InWorld
    {
        get { return GameState == GameStateID.WorldMap; }
    }

    /// <summary>
    /// True in an away level until that level reports its rewards as saved to file; home areas
    /// never qualify.
    /// </summary>
    public static bool ShouldSaveInLevel
    {
        get { return InAwayLevel && !Instance.CurrentLevel.RewardsSavedToFile; }
    }

    public static bool IsModalShowingInLevel
    {
        // A level counts as showing a modal while anything is in its ActivePausers collection.
        get { return Instance.CurrentLevel != null && Instance.CurrentLevel.ActivePausers.Count > 0; }
    }

    /// <summary>
    /// One of the two conditions checked by IsSimulationPaused, alongside the level's own
    /// ShouldSimulateLevel.
    /// </summary>
    public static bool PausedByPlayer;

    //Merge
    public const float k_chanceForBonusPointsOnMatch = 0.05f;
    public const float k_chanceIncreasePerChainDepth = 0.25f;
    public const float k_additionalMultiplierPerChainDepthForCreationPoints = 0.80f;

    /// <summary>
    /// TryShowRatingDialog needs at least this many levels won, on top of the rating library's own
    /// check.
    /// </summary>
    const int k_numLevelUnlocksBeforeRatingPrompt = 16;

    //notifications intro dialog
    public bool NotificationPermissionPromptShown_1 = false;
    /// <summary>
    /// First notification prompt: offered once the player has won at least 5 levels.
    /// </summary>
    const int k_numLevelUnlocksBeforeNotificationsPrompt_1 = 5;

    public bool NotificationPermissionPromptShown_2 = false;
    /// <summary>
    /// Second notification prompt: offered once at least 40 levels have been won, if the first was
    /// already shown.
    /// </summary>
    const int k_numLevelUnlocksBeforeNotificationsPrompt_2 = 40;

    /// <summary>
    /// Order matters here: Instance must exist before any callback fires, and services must be
    /// initialised before the cloud save and the backend calls that depend on them.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 60;

        Helpshift.HelpshiftSdk.getInstance().install();

        initializeGramServices();

        // Patch persisted save directory for paths.
        GGSave.FixPersistedSaveDirectoryFullPaths();

        Notifications = new GGNotifications();
        // Pending local notifications are cleared at launch; OnApplicationPause schedules them
        // again when the app goes to the background.
        Notifications.ClearAllNotifications();
        Notifications.OnLaunch();

        CloudSave = new GGCloudSave();
        // The callback refreshes the cloud button on the world map, fetches the live app version,
        // syncs an unsynced save once data is loaded, and, when authenticated, refreshes remote
        // time and the event button of whichever UI handler exists.
        CloudSave.Initialize(delegate {
            // If on the Worldmap, update the visual state the cloud button.
            if(m_currentScene == SceneID.Scene_WorldMap)
            {
                Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
            }

            UpdateCurrentGameVersion();

            // If we are authenticated and have finished loading
            // and have a save we need to sync, sync it.
            if(m_gameDataLoaded && CloudSave.hasUnsyncedSave)
            {
                // If data is still loading at this point, the sync is attempted instead at the end
                // of Coroutine_LoadGameData, provided canSync holds.
                CloudSave.SyncSave();
            }

            // Updating remote time
            if (CloudSave.isAuthenticated)
            {
                // Only the world map and home areas get their event button refreshed afterwards;
                // an away level gets no refresh here.
                GGServices.GetTimerManager().UpdateRemoteTime();

                if (InWorld && Singleton<WorldMap_UIEventHandler>.Exists)
                {
                    Singleton<WorldMap_UIEventHandler>.Instance.UpdateEventButton();
                }
                else if (InAHomeArea && Singleton<InLevel_UIEventHandler>.Exists)
                {
                    Singleton<InLevel_UIEventHandler>.Instance.UpdateEventButton();
                }
            }
        });

        // Monetisation
        GGAds.Init();

        // A newly loaded rewarded video only refreshes UI on the world map; other scenes ignore
        // the event.
        GGAds.OnRewardedVideoLoaded += new System.EventHandler((sender, e) =>
        {
            //check if out current scene is the map
            bool currentSceneIsTheMap = m_currentScene == SceneID.Scene_WorldMap;

            //if the player is In the Map...
            if (currentSceneIsTheMap)
            {
                Singleton<WorldMap_UIEventHandler>.Instance.UpdateUI();
            }
        });
    }

    /// <summary>
    /// Asynchronous: on success the live version is stored in the local DB for
    /// LiveAppVersionIsGreaterThanCurrentVersion; on error it is only logged, and any earlier
    /// stored value stays in use.
    /// </summary>
    private void UpdateCurrentGameVersion()
    {
        GGServices.GetGameBackendService().GetCommonBackendSubService().GetApplicationSettings("mergedragonsa", OnAppCurrentVersionSuccess, OnAppCurrentVersionError);
    }

    private void OnAppCurrentVersionSuccess(GameBackend.Common.RemoteAppSettings settings)
    {
        GGServices.GetDB().SetString(GGAppVersionConsts.LOCAL_DB_LIVE_APP_VERSION, settings.CurrentVersion);
    }

    private void OnAppCurrentVersionError(GameBackend.GameBackendServiceException exception)
    {
        Debug.LogError("--------------------->>> Game.UpdateCurrentVersion.Error " + exception);
    }

    /// <summary>
    /// When no live version has ever been stored, the default is the current version itself, so the
    /// comparison cannot be above zero and no update prompt appears.
    /// </summary>
    private bool LiveAppVersionIsGreaterThanCurrentVersion()
    {
        // Get the Live version
        string liveVersion = GGServices.GetDB().GetString(GGAppVersionConsts.LOCAL_DB_LIVE_APP_VERSION, AppSettings.version);

        // Compare with published version
        return GGUtils.CompareAppVersions(liveVersion, AppSettings.version) > 0;
    }

    private void OnUpdatePressed()
    {
        GGUtils.OpenMergeDragonsStorePage();
    }

    private void initializeGramServices()
    {
        // Init GSDK connect to cloud
        GGServices.Init();

        GGIAPStoreHelper.Init();

        Debug.Log("[BRATAREN] Built with define symbol: NO_GPGS");
    }

    /// <summary>
    /// Repeats the save-loading steps of Coroutine_LoadGameData in the same order, then reloads
    /// level data and goals. It goes to the world map with saveState false, because saving first
    /// would write the current scene's in-memory state over the data just read. It needs the world
    /// map UI handler singleton to exist.
    /// </summary>
    public void ReloadFromSave()
    {
        TomeTip.ResetAllProgress();
        SaveLoad.LoadPlayerData();
        SaveLoad.LoadAllOwnedMonsters();
        SaveLoad.Load_Tutorial();
        SaveLoad.Load_ObjectDefState();
        InnerMetrics.Init();
        SaveLoad.Load_Settings();

        LevelDataManager.ReloadFromSave();
        GoalManager.LoadGoals();

        Singleton<WorldMap_UIEventHandler>.Instance.UpdateUI();

        Request_LoadWorldMap(false);
    }

    /// <summary>
    /// Routes each answer to the rating library's dialog into analytics as "rate", "not now" or "no
    /// thanks", and its failures into Event_UniRateFailDetected.
    /// </summary>
    void Start()
    {
        UniRate.Instance.OnUniRateFaild += Event_UniRateFailDetected;
        UniRate.Instance.OnUserAttemptToRate += () => UnityCustomEventSender.MatchDragons_RatingDialog("rate");
        UniRate.Instance.OnUserWantReminderToRate += () => UnityCustomEventSender.MatchDragons_RatingDialog("not now");
        UniRate.Instance.OnUserDeclinedToRate += () => UnityCustomEventSender.MatchDragons_RatingDialog("no thanks");
    }
    void Update()
    {
        // First frame only: starts the coroutine, which spreads loading over many frames.
        if (!m_gameDataStartedLoading)
        {
            m_gameDataStartedLoading = true;
            StartCoroutine(Coroutine_LoadGameData());
        }

        // Until all data is loaded, no scene finishing, level updates or back-button handling
        // happen.
        if (!m_gameDataLoaded) { return; }

        if (GameState == GameStateID.LoadingLevel)
        {
            // Polled every frame; it returns early until OnLevelWasLoaded has replaced
            // SCENE_SWITCH.
            Update_FinishLevelLoad();
        }
        else if (GameState == GameStateID.LoadingWorldMap)
        {
            Update_FinishLoadingWorldMap();
        }
        else if (GameState == GameStateID.InLevel)
        {
            CurrentLevel.Update();
        }

        Update_AndroidBackButtonPress();
    }

    /// <summary>
    /// The back button or Escape is ignored while any scene is loading; only a playing level and
    /// the world map react to it.
    /// </summary>
    private void Update_AndroidBackButtonPress()
    {
        if ((GameState == GameStateID.InLevel) || (GameState == GameStateID.WorldMap))
        {
            if (AndroidBackButtonOrESCPressed())
            {
                AndroidBackPathItem.AndroidBackButtonPressed();
            }
        }
    }

    /// <summary>
    /// Each step yields one frame so the splash progress bar can redraw. The order is fixed:
    /// definitions are loaded before saved player data, and saved data is loaded before daily
    /// quests and events.
    /// </summary>
    IEnumerator Coroutine_LoadGameData()
    {
        //put the splash screen over the world map and show the progress bar
        GameLoader.Instance.ShowSplashAndProgressBar();

        // AB Test load
        LoadScript.IncLoadProgress(LoadScriptID.ABTest);

        // If an A/B test is still loading, it waits one frame at a time until it has finished.
        if (GGServices.IsABTestLoading())
        {
            // Wait for AB test to finish loading
            while (!GGServices.HasABTestLoaded())
            {
                yield return null;
            }
        }

        //initialize all of the scripts
        bool done = false;
        // The counter walks the LoadScriptID values upward from 1, with one loader per frame.
        int scriptNumber = 1; //script 0 is meant to do nothing
        while (!done)
        {
            // Returns true only once the counter matches no loader; a loader that reports partial
            // loading leaves the counter unchanged, so the same loader runs again on the next
            // frame.
            done = InitializeNextScript(ref scriptNumber);
            yield return null;
            if (done) break;
        }

        //Initialize Billing
        Billing.Initialize();
        LoadScript.IncLoadProgress(LoadScriptID.Billing);
        yield return null;

        //load the player data
        //this MUST happen after initializing data, but before initializing the player data
        SaveData_PlayerData playerData = SaveLoad.LoadPlayerData();
        LoadScript.IncLoadProgress(LoadScriptID.LoadPlayerData);
        yield return null;

        //load all owned monsters
        SaveLoad.LoadAllOwnedMonsters();
        LoadScript.IncLoadProgress(LoadScriptID.LoadAllOwnedMonsters);
        yield return null;

        //throw a snake in here for tutorial initialization
        SaveLoad.Load_Tutorial();
        LoadScript.IncLoadProgress(LoadScriptID.LoadTutorial);
        yield return null;

        //object defs state - could be complicated
        SaveLoad.Load_ObjectDefState();
        LoadScript.IncLoadProgress(LoadScriptID.LoadObjectDefState);
        yield return null;

        //inner metrics
        InnerMetrics.Init();
        LoadScript.IncLoadProgress(LoadScriptID.LoadInnerMetrics);
        yield return null;

        //settings
        SaveLoad.Load_Settings();
        LoadScript.IncLoadProgress(LoadScriptID.LoadSettings);
        yield return null;

        // Daily Quests
        if(playerData != null && playerData.m_dailyQuestData != null)
        {
            // Saved quest state is handed over when the player data has any; otherwise the manager
            // starts from the definitions alone.
            DailyQuestManager = new DailyQuestManager(new ExcelTextDatabase("_Data_DailyQuests", "DailyQuests"), playerData.m_dailyQuestData);
        }
        else
        {
            DailyQuestManager = new DailyQuestManager(new ExcelTextDatabase("_Data_DailyQuests", "DailyQuests"));
        }

        // Events
        LoadScript.IncLoadProgress(LoadScriptID.Events);
        // Waits, frame by frame, until the event manager reports its events loaded; without a
        // loaded event, startup never completes.
        Singleton<GGEventManager>.Instance.Init();
        while(!Singleton<GGEventManager>.Instance.IsEventLoaded())
        {
            yield return null;
        }

        // Load-time helper data is released only after every loader that might still read it has
        // run.
        LoadScript.CleanUpAfterLoad();
        MatchObjectDefinition.CleanUpAfterLoad();
        //done loading
        m_gameDataLoaded = true;

        AdjustEvents.OnLaunch();

        // Covers a sync requested by the cloud save callback while loading was still in progress.
        if (CloudSave.canSync && CloudSave.hasUnsyncedSave)
        {
            CloudSave.SyncSave();
        }
    }

    /// <summary>
    /// Runs the loader whose LoadScriptID equals scriptCount. loadState starts as AllDataLoaded and
    /// scriptProgress as 1; only the TomeTips and MatchObjectDefinitions loaders receive them by
    /// ref and can lower them. For example, if object definitions report only part of their data
    /// loaded with progress 0.5, the bar advances by that fraction and the counter stays put, so
    /// the next call continues the same loader.
    /// </summary>
    private bool InitializeNextScript(ref int scriptCount)
    {
        DataLoadStateID loadState = DataLoadStateID.AllDataLoaded;
        float scriptProgress = 1;

        if (scriptCount == (int)LoadScriptID.Globals)
        {
            GameLoader.Instance.TryShowDebugLoadText("Globals");
            Globals.Init();
            LoadScript.IncLoadProgress(LoadScriptID.Globals, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.TomeTips)
        {
            GameLoader.Instance.TryShowDebugLoadText("Tome Tips");
            TomeTip.LoadTips(ref loadState, ref scriptProgress);
            LoadScript.IncLoadProgress(LoadScriptID.TomeTips, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.PrimeTilesets)
        {
            GameLoader.Instance.TryShowDebugLoadText("Land Tileset");
            TilesetManager.Instance.GetTileset("Land");
            LoadScript.IncLoadProgress(LoadScriptID.PrimeTilesets, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.Currencies)
        {
            GameLoader.Instance.TryShowDebugLoadText("Currencies");
            Currencies.Init();
            LoadScript.IncLoadProgress(LoadScriptID.Currencies, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.LootTables)
        {
            GameLoader.Instance.TryShowDebugLoadText("Loot Tables");
            LootTable.LoadLootTables();
            LoadScript.IncLoadProgress(LoadScriptID.LootTables, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.MatchRecipes)
        {
            GameLoader.Instance.TryShowDebugLoadText("Match Recipes");
            MatchRecipe.LoadRecipes();
            LoadScript.IncLoadProgress(LoadScriptID.MatchRecipes, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.MatchObjectDefinitions)
        {
            GameLoader.Instance.TryShowDebugLoadText("Object Definitions");
            MatchObjectDefinition.LoadMatchObjectDefs(ref loadState, ref scriptProgress);
            LoadScript.IncLoadProgress(LoadScriptID.MatchObjectDefinitions, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.ProjectileDefinitions)
        {
            GameLoader.Instance.TryShowDebugLoadText("Projectiles");
            ProjectileDefinition.LoadProjectileDefinitions();
            LoadScript.IncLoadProgress(LoadScriptID.ProjectileDefinitions, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.MonsterDefinitions)
        {
            GameLoader.Instance.TryShowDebugLoadText("Dragon Definitions");
            MonsterDefinition.LoadMonsterDefs();
            LoadScript.IncLoadProgress(LoadScriptID.MonsterDefinitions, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.EnemyDefinitions)
        {
            GameLoader.Instance.TryShowDebugLoadText("Enemy Definitions");
            EnemyDefinition.LoadEnemyDefs();
            LoadScript.IncLoadProgress(LoadScriptID.EnemyDefinitions, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.EnemyScenarioDefinitions)
        {
            GameLoader.Instance.TryShowDebugLoadText("Enemy Scenarios");
            EnemyScenarioDefinition.LoadEnemyScenarioDefs();
            LoadScript.IncLoadProgress(LoadScriptID.EnemyScenarioDefinitions, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.LevelData)
        {
            GameLoader.Instance.TryShowDebugLoadText("Level Data");
            LevelDataManager.LoadLevelData();
            LoadScript.IncLoadProgress(LoadScriptID.LevelData, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.BuildMenu_ItemDefinitions)
        {
            GameLoader.Instance.TryShowDebugLoadText("Build Menu Data");
            BuildMenu_ItemDefinition.Init_LoadDefinitions();
            LoadScript.IncLoadProgress(LoadScriptID.BuildMenu_ItemDefinitions, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.ShopMenu_ItemDefinitions)
        {
            GameLoader.Instance.TryShowDebugLoadText("Shop Menu Data");
            ShopMenu_ItemDefinition.Init_LoadDefinitions();
            LoadScript.IncLoadProgress(LoadScriptID.ShopMenu_ItemDefinitions, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.Goals)
        {
            GameLoader.Instance.TryShowDebugLoadText("Goals");
            GoalManager.LoadGoals();
            LoadScript.IncLoadProgress(LoadScriptID.Goals, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.Shouts)
        {
            GameLoader.Instance.TryShowDebugLoadText("Shouts");
            Shouts.LoadShouts();
            LoadScript.IncLoadProgress(LoadScriptID.Shouts, scriptProgress);
        }
        else if (scriptCount == 17)
        {
            GameLoader.Instance.TryShowDebugLoadText("Egg Nest Chest Map");
            EggNestChestMap.Load();
            LoadScript.IncLoadProgress(LoadScriptID.MatchRecipeCleanup, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.RetentionChests)
        {
            GameLoader.Instance.TryShowDebugLoadText("Retention Chests");
            DailyChestDefinition.LoadDailyChestDefinitions();
            LoadScript.IncLoadProgress(LoadScriptID.RetentionChests, scriptProgress);
        }
        else if (scriptCount == (int)LoadScriptID.MatchRecipeCleanup)
        {
            GameLoader.Instance.TryShowDebugLoadText("Match Recipe Cleanup");
            MatchRecipe.CleanUp();
            LoadScript.IncLoadProgress(LoadScriptID.MatchRecipeCleanup, scriptProgress);
        }
        else
        {
            // Any count without a matching loader ends initialisation, so the loader IDs must run
            // without gaps from 1; a gap would stop loading early.
            GameLoader.Instance.TryShowDebugLoadText("ALL SCRIPTS INITIALIZED");
            return true;
        }

        if (loadState == DataLoadStateID.AllDataLoaded)
        {
            // The counter moves on only when the current loader reports all of its data loaded.
            scriptCount += 1;
        }

        return false;
    }

    /// <summary>
    /// Saves and syncs the current scene first, pauses goal progression until the level is ready,
    /// chooses the camp or level loading text, then starts the scene load. The level ID is kept for
    /// Update_FinishLevelLoad.
    /// </summary>
    public void LoadLevel(string levelID)
    {
        PreSceneChange();

        //disable goal progression during level transition right before loading level.
        //this is necessary for winks, which only play animations when a goal is completed
        GoalManager.DisableGoalProgression();

        GameState = GameStateID.LoadingLevel;
        Globals.LogUnityMessage("Load Level from XML Started: " + levelID);

        string loadingText = LevelDataManager.LevelData[levelID].IsAHomeArea
            ? ScriptLocalization.Script.Load_EnteringCamp
            : ScriptLocalization.Script.Load_EnteringLevel;

        LoadUnityScene(SceneID.Scene_Level, loadingText);
        m_nextLevelID = levelID;
    }

    /// <summary>
    /// Not serialized, so Unity does not store these runtime flags with the scene or prefab.
    /// </summary>
    [NonSerialized]
    public bool ShowingObjectInfoBar = true;
    [NonSerialized]
    public bool ScrollLockActive = true;

    //these are a count rather than a bool because it's ref-counted.
    //it is possible that multiple things from the world map will
    //trigger a modal (example: the sprint, _ and you got a free monster popup)
    //if a modal is shown while one is already showing, it will not decrease until both
    //of them are closed
    public static int NumModalsShowingOnWorldMap;

    public static bool ChildModeOn;
    public static bool TapConfirmSettingOn;

    /// <summary>
    /// A home area is ended with CAMP status, and a level still being played is ended with LEAVE. A
    /// level already in another state, such as complete or defeated, is not ended again. State is
    /// always saved before leaving.
    /// </summary>
    public void Request_LoadWorldMap()
    {
        if (Instance.CurrentLevel != null)
        {
            if (Instance.CurrentLevel.Data.IsAHomeArea)
            {
                LevelUtils.EndLevel(Instance.CurrentLevel, EnumLevelEndStatus.CAMP);
            }
            else if(CurrentLevel.State == LevelStateID.Playing)
            {
                LevelUtils.EndLevel(Instance.CurrentLevel, EnumLevelEndStatus.LEAVE);
            }
        }

        Request_LoadWorldMap(true);
    }

    /// <summary>
    /// With saveState false the scene change happens without saving, which is used after a failed
    /// level load and after ReloadFromSave.
    /// </summary>
    public void Request_LoadWorldMap(bool saveState)
    {
        PreSceneChange(saveState);
        GameState = GameStateID.LoadingWorldMap;
        LoadUnityScene(SceneID.Scene_WorldMap, ScriptLocalization.Script.Load_FlyingToWorldMap);
    }

    /// <summary>
    /// An empty m_mostRecentHomeID means no home has loaded in this run; with fallbackToWorld the
    /// world map loads instead, and otherwise an error is shown.
    /// </summary>
    public void Request_LoadHome(bool fallbackToWorld = false)
    {
        if (m_mostRecentHomeID == string.Empty)
        {
            if (fallbackToWorld)
            {
                Debug.Log("Cannot load camp, defaulting to world map");
                Request_LoadWorldMap();
            }
            else
            {
                GuiManager.ErrorMessage("Requested to load recent Home level, but m_mostRecentHomeID is an empty string.");
            }
        }
        else
        {
            LoadLevel(m_mostRecentHomeID);
        }
    }

    private void PreSceneChange()
    {
        PreSceneChange(true);
    }

    /// <summary>
    /// Marks the change as started; SceneChangeCleanup clears the flag once the new scene is set
    /// up. A save here also syncs to the cloud.
    /// </summary>
    private void PreSceneChange(bool saveState)
    {
        IsChangingScenes = true;

        // Save before transition
        if (saveState) { SaveCurrentSceneAndPlayerData(true); }
    }

    /// <summary>
    /// Returns without saving when saving is disabled or when no scene is fully loaded, the
    /// SCENE_SWITCH case. Otherwise it saves the scene-specific data, then all player-wide data.
    /// Pause and shutdown pass false, so the cloud is only told that a sync was skipped.
    /// </summary>
    private void SaveCurrentSceneAndPlayerData(bool syncRemote)
    {

        if (SaveLoad.SAVE_DISABLED) { return; }

        if (m_currentScene == SceneID.SCENE_SWITCH) { return; }

        if (m_currentScene == SceneID.Scene_Level)
        {
            TrySaveLevel_OrResetCompletedLevel();
        }
        else if (m_currentScene == SceneID.Scene_WorldMap)
        {
            SaveLoad.SaveWorldMap();
        }

        SaveLoad.SaveAllOwnedMonsters();
        SaveLoad.SavePlayerData();
        SaveLoad.SaveTutorial();
        SaveLoad.SaveObjectDefState();
        SaveLoad.SaveInnerMetrics();
        SaveLoad.SaveSettings();
        InnerMetrics.Save();

        if(syncRemote)
        {
            CloudSave.SyncSave();
        }
        else
        {
            CloudSave.OnSyncSkipped();
        }
    }

    /// <summary>
    /// Must run before m_currentScene becomes SCENE_SWITCH, because it picks the overlay of the
    /// scene being left; while the scene is still SCENE_SWITCH, no overlay is shown.
    /// </summary>
    private void ShowScreenTransition(SceneID scene, string loadingText)
    {
        if (m_currentScene == SceneID.Scene_WorldMap)
        {
            Singleton<WorldMap_UIEventHandler>.Instance.LoadTransitionScreen.SetActive(true);
            Singleton<WorldMap_UIEventHandler>.Instance.LoadTransitionLabel.text = loadingText;
        }
        else if (m_currentScene == SceneID.Scene_Level)
        {
            Singleton<InLevel_UIEventHandler>.Instance.LoadTransitionScreen.SetActive(true);
            Singleton<InLevel_UIEventHandler>.Instance.LoadTransitionLabel.text = loadingText;
        }
    }

    /// <summary>
    /// Order: overlay shown, scene bookkeeping switched, exit cleanup run, then Unity's load
    /// started by scene name. The enum name must therefore equal the Unity scene name. SCENE_SWITCH
    /// keeps the Update_Finish methods waiting until OnLevelWasLoaded.
    /// </summary>
    private void LoadUnityScene(SceneID scene, string loadText)
    {
        ShowScreenTransition(scene, loadText);

        m_previousScene = m_currentScene;
        m_currentScene = SceneID.SCENE_SWITCH;

        // Cleanup scripts in regard to scene transition
        SceneExitCleanup();

        Application.LoadLevel(scene.ToString());
    }

    /// <summary>
    /// A level that is already complete or defeated keeps its result; neither this method nor
    /// Defeated can overwrite it.
    /// </summary>
    public void LevelCompleted()
    {
        if (CurrentLevel.State == LevelStateID.Complete || CurrentLevel.State == LevelStateID.Defeat) { return; }

        CurrentLevel.SetState(LevelStateID.Complete);
    }

    public void Defeated()
    {
        if (CurrentLevel.State == LevelStateID.Complete || CurrentLevel.State == LevelStateID.Defeat) { return; }

        CurrentLevel.SetState(LevelStateID.Defeat);
    }

    /// <summary>
    /// Runs once the level scene exists. It loads the level recorded by LoadLevel, or, on failure,
    /// reports the error and returns to the world map.
    /// </summary>
    private void Update_FinishLevelLoad()
    {
        if (m_currentScene == SceneID.SCENE_SWITCH) { return; }

        SceneChangeCleanup();

        Level level = Level.Load(m_nextLevelID);
        m_mostRecentLevelID = m_nextLevelID;

        Globals.LogUnityMessage("Load Level Complete.");
        // Set before the null check, so on failure GameState briefly becomes InLevel, then
        // LoadingWorldMap through Request_LoadWorldMap.
        GameState = GameStateID.InLevel;

        if (level == null)
        {
            CurrentLevel = null;

            GGAnalyticsHelper.SendLoadFailedEvent(m_nextLevelID);

            Track.ErrorLoadingLevel(m_nextLevelID);

            GuiManager.ErrorMessage("Error when loading level: " + m_nextLevelID + ". Returning to world map. If it isn't a camp level, its save will also be deleted.");

            //if there is an error loading the level, force goal progression since the level won't be loaded here
            GoalManager.EnableGoalProgression();

            // saveState is false so the level that failed to load is not saved over its files.
            Request_LoadWorldMap(false);

            // Only non-home levels lose their save files and backups; camp saves are kept.
            if (!LevelDataManager.LevelData[m_nextLevelID].IsAHomeArea)
            {
                Level.DeleteSaveFileAndBackup(m_nextLevelID);
            }

            return;
        }

        Track.LevelLoadSuccessful(m_nextLevelID);

        Singleton<InLevel_UIEventHandler>.Instance.CurrentLevelReady();

        // On success CurrentLevel is used here without being assigned in this method.
        CurrentLevel.LoadComplete_StartPlaying();

        // Reenable goals are the end of the level transition
        GoalManager.EnableGoalProgression();

        // Loading a home area records it as the most recent home and notifies the home-specific
        // systems.
        if (CurrentLevel.Data.IsAHomeArea)
        {
            m_mostRecentHomeID = CurrentLevel.Data.LevelID;
            GoalManager.HomeLoaded_RefreshHaveObjectGoals();
            GGAlarmClockManager.OnEnterHome();
            BundleManager.OnEnterHome();
            DailyQuestManager.OnEnterCamp();
        }

        Monster.LevelLoadComplete();

        // Prepare new video to be available.
        GGAds.PrepareRewardedVideo();
    }

    /// <summary>
    /// Level-only menus are cleaned up only when the scene just left was a level. The shared
    /// cleanup follows, and the modal count and level stats are reset before IsChangingScenes is
    /// cleared.
    /// </summary>
    private void SceneChangeCleanup()
    {
        if (m_previousScene == SceneID.Scene_Level)
        {
            Component_NGUI_BuildMenu.SceneChangeCleanup();
            Component_NGUI_ShopMenu.SceneChangeCleanup();
            Component_NGUI_BringHomeMenu.SceneChangeCleanup();
        }

        // Shared between Worldmap and Level
        Component_NGUI_PremiumCurrencyMenu.SceneChangeCleanup();

        DrawnObject.SceneChangeCleanup();
        Monster.Monster_SceneChangeCleanup();
        Enemy.Enemy_SceneChangeCleanup();
        Globals.GarbageCollect();
        ParticleManager.SceneChangeCleanup();
        Singleton<GuiManager>.Instance.SceneChangeCleanup();
        MasterObjectMover.Instance.SceneChangeCleanup();

        // Any world map modals still counted when the scene changed are forgotten, so the count
        // starts from zero in the new scene.
        NumModalsShowingOnWorldMap = 0;

        //reset level stats
        LevelUtils.Stats.Reset();

        IsChangingScenes = false;
    }

    private void SceneExitCleanup()
    {
        BouncingArrow.SceneExitCleanup();
    }

    /// <summary>
    /// Runs once the world map scene exists: it drops the level reference, cleans up, sets WorldMap
    /// state, loads map data and shows pending loot.
    /// </summary>
    private void Update_FinishLoadingWorldMap()
    {
        if (m_currentScene == SceneID.SCENE_SWITCH) { return; }

        CurrentLevel = null;

        SceneChangeCleanup();

        Globals.LogUnityMessage("*World Map Load Complete.*");
        GameState = GameStateID.WorldMap;

        SaveLoad.LoadWorldMapData();
        Singleton<WorldMapManager>.Instance.WorldFinishedLoading();

        // The loot button counts the rewards waiting to go home until the camp takes them.
        Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = SaveLoad.GetBringHomeItems().Count;
        // The loot button is shown only when at least one item is waiting to be brought home.
        if (Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount > 0) { Component_NGUI_LevelLootWorldButton.ShowIfHidden(); }

        // Prepare new video to be available.
        GGAds.PrepareRewardedVideo();
    }

    /// <summary>
    /// Unity calls this after each scene load. The loaded scene name is parsed into SceneID, which
    /// ends the SCENE_SWITCH wait.
    /// </summary>
    void OnLevelWasLoaded(int scene)
    {
        m_currentScene = Globals.GetEnumValue<SceneID>(Application.loadedLevelName);
        Globals.LogUnityMessage("Scene finished loading: " + m_currentScene + " with ID: " + scene);

        // Version check - This needs to happen somewhere after the game is ready.
        if (LiveAppVersionIsGreaterThanCurrentVersion() && !hasShownUpdateMessage)
        {
            string bodyText = ScriptLocalization.Script.Dialog_Update_NewVersion_Text;
            string buttonText = ScriptLocalization.Script.Dialog_Update_NewVersion_Button;

            // [TEXT PHRASE GRABBER EXCEPTION]
            // Reason: Asset name depends on Android/iOS platform
            // Usage: GoogleStore, AppStore
            // Parent Method: Game:OnLevelWasLoaded
            // Asset: Dialog_Update_NewVersion_[GoogleStore,AppStore]
            // Context: Ingame popup when opening the game if newer version is available
            // Type of Text: Regular
            string currentPlatformStore = ScriptLocalization.Script.Dialog_Update_NewVersion_GoogleStore;


            // The body text's {0} placeholder is replaced with the store-specific phrase, which is
            // always the GoogleStore text here.
            bodyText = bodyText.Replace("{0}", currentPlatformStore);
            hasShownUpdateMessage = true;
            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Update_NewVersion_Title, bodyText, buttonText, true, OnUpdatePressed);
        }
    }

    void LateUpdate()
    {
        // Input and camera late updates are skipped while a scene is switching or loading.
        if (GameState == GameStateID.SCENE_SWITCH || GameState == GameStateID.LoadingLevel || GameState == GameStateID.LoadingWorldMap)
        {
            return;
        }

        InputManager.LateUpdate_Custom();
        CameraManager.Instance.LateUpdate_Custom();

        FinalUpdates();
    }

    private void FinalUpdates()
    {
        InputManager.FinalUpdate();
    }

    /// <summary>
    /// The simulation counts as paused when the current level says it should not simulate, or when
    /// the player paused; with no level, only PausedByPlayer matters.
    /// </summary>
    public static bool IsSimulationPaused()
    {
        if (Instance.CurrentLevel != null && !Instance.CurrentLevel.ShouldSimulateLevel())
        {
            return true;
        }

        if (PausedByPlayer)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Two-stage prompt, and nothing is shown when local notifications are already on. Each flag is
    /// set before its dialog appears, so each stage is offered once whatever the answer. Example:
    /// at 7 wins prompt 1 appears. A player first checked at 45 wins gets prompt 1 on that call and
    /// prompt 2 on the next, because the branches are an if/else chain.
    /// </summary>
    public void TryAskForNotificationPermission()
    {
        if (Notifications.isLocalNotificationsOn)
        {
            return;
        }

        if(NotificationPermissionPromptShown_1 && NotificationPermissionPromptShown_2)
        {
            return;
        }

        if (LevelDataManager.GetNumLevelsWon() >= k_numLevelUnlocksBeforeNotificationsPrompt_1 && !NotificationPermissionPromptShown_1)
        {
            NotificationPermissionPromptShown_1 = true;

            string header = ScriptLocalization.Script.Notifications_AskPermission_Header;
            string body = ScriptLocalization.Script.Notifications_AskPermission_Body_1;
            string yes = ScriptLocalization.Script.Notifications_AskPermission_ButtonYes;
            string no = ScriptLocalization.Script.Notifications_AskPermission_ButtonNo;

            GuiManager.ShowModal_2Button(header, body, yes, no, TryAskForNotificationPermission_PreRequestDialog_CONFIRMED, TryAskForNotificationPermission_PreRequestDialog_DENIED);
        }
        else if(LevelDataManager.GetNumLevelsWon() >= k_numLevelUnlocksBeforeNotificationsPrompt_2 && !NotificationPermissionPromptShown_2)
        {
            NotificationPermissionPromptShown_2 = true;

            string header = ScriptLocalization.Script.Notifications_AskPermission_Header;
            string body = ScriptLocalization.Script.Notifications_AskPermission_Body_2;
            string yes = ScriptLocalization.Script.Notifications_AskPermission_ButtonYes;
            string no = ScriptLocalization.Script.Notifications_AskPermission_ButtonNo;

            GuiManager.ShowModal_2Button(header, body, yes, no, TryAskForNotificationPermission_PreRequestDialog_CONFIRMED, TryAskForNotificationPermission_PreRequestDialog_DENIED);
        }
    }

    /// <summary>
    /// Agreeing shows a confirmation first, and notifications are only toggled once that dialog is
    /// closed.
    /// </summary>
    private void TryAskForNotificationPermission_PreRequestDialog_CONFIRMED()
    {
        string header = ScriptLocalization.Script.Notifications_Ask_Confirmed_Header;
        string body = ScriptLocalization.Script.Notifications_Ask_Confirmed_Body;
        string buttonText = ScriptLocalization.Script.Button_OkayExclaim;
        GuiManager.ShowModal_1Button(header, body, buttonText, true, TryAskForNotificationPermission_PreRequestDialog_CONFIRMED_AndClosed);
    }

    private void TryAskForNotificationPermission_PreRequestDialog_CONFIRMED_AndClosed()
    {
        Notifications.ToggleLocalNotifications();
    }

    private void TryAskForNotificationPermission_PreRequestDialog_DENIED()
    {
        string header = ScriptLocalization.Script.Notifications_Ask_Denied_Header;
        string body = ScriptLocalization.Script.Notifications_Ask_Denied_Body;

        GuiManager.ShowModal_1Button(header, body);
    }

    /// <summary>
    /// True when the pre-rate dialog was shown, which needs both the rating library's own criteria
    /// and enough levels won.
    /// </summary>
    public bool TryShowRatingDialog()
    {
        if (UniRate.Instance.ShouldPromptForRating() && LevelDataManager.GetNumLevelsWon() >= k_numLevelUnlocksBeforeRatingPrompt)
        {
            ShowPreRateDialog();
            return true;
        }

        return false;
    }

    private void ShowSimpleAppRateFlowiOS()
    {
        if (GGAppRateUtils.SupportsInsideAppReview())
        {
            UniRate.Instance.OpenRatePage();
        }
        else
        {
            ShowPreRateDialog();
        }
    }

    /// <summary>
    /// Yes leads to the real rating prompt, and No to a feedback message.
    /// </summary>
    public void ShowPreRateDialog()
    {
        GuiManager.ShowModal_2Button(
            ScriptLocalization.Script.Dialog_PreRate_Title,
            ScriptLocalization.Script.Dialog_PreRate_Body,
            ScriptLocalization.Script.Dialog_PreRate_Lots + " :)",
            ScriptLocalization.Script.Dialog_PreRate_Meh + " :|",
            Event_PreRatingDialog_Response_YES,
            Event_PreRatingDialog_Response_NO);
    }

    public void Event_PreRatingDialog_Response_YES()
    {
        GGAnalyticsHelper.SendUIEvent("PreRatingDialog", "Yes");
        Track.PreRatingPopup_LoveIt();
        UniRate.Instance.PromptIfNetworkAvailable();
    }

    public void Event_PreRatingDialog_Response_NO()
    {
        GGAnalyticsHelper.SendUIEvent("PreRatingDialog", "No");
        // Tells the rating library the prompt was declined, through SendMessage, before tracking
        // and showing the feedback dialog.
        UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
        Track.PreRatingPopup_Meh();
        GuiManager.ShowModal_1Button(
            ScriptLocalization.Script.Dialog_SendFeedback_Title,
            ScriptLocalization.Script.Dialog_SendFeedback_Body);
    }

    public void Event_EmailNegativeFeedbackRequested()
    {
        Globals.SendFeedbackEmail_Negative();
    }

    /// <summary>
    /// Each known rating error is tracked under a fixed label, and any other under "Other: " plus
    /// its name; every error is also shown with GuiManager.ErrorMessage.
    /// </summary>
    public void Event_UniRateFailDetected(UniRate.Error error)
    {
        if (error == UniRate.Error.AppNotFoundOnAppStore)
        {
            Track.UnirateError("AppNotFoundOnAppStore");
        }
        else if(error == UniRate.Error.BundleIdDoesNotMatchAppStore)
        {
            Track.UnirateError("BundleIdDoesNotMatchAppStore");
        }
        else if (error == UniRate.Error.NetworkError)
        {
            Track.UnirateError("Network");
        }
        else if (error == UniRate.Error.NotTheLatestVersion)
        {
            Track.UnirateError("NotTheLatestVersion");
        }
        else if (error == UniRate.Error.AppStoreIDNotFound)
        {
            Track.UnirateError("AppStoreIDNotFound");
        }
        else
        {
            Track.UnirateError("Other: " + error.ToString());
        }

        GuiManager.ErrorMessage("UniRate Error: " + error.ToString());
    }

    /// <summary>
    /// GetKeyUp is true only on the frame the key is released; the console test flag forces true on
    /// every frame it is set.
    /// </summary>
    public static bool AndroidBackButtonOrESCPressed()
    {
        if(ConsoleCommands.TEST_SimulateAndroidBackButtonPress)
        {
            return true;
        }

        return Input.GetKeyUp(KeyCode.Escape);
    }

    /// <summary>
    /// Going to the background saves without a cloud sync and schedules notifications. Coming back
    /// clears them and resets the back-button stack and the other resume hooks. In the editor this
    /// can be turned off with a debug flag.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (Application.isEditor && DEBUG.SkipApplicationPauseEventInEditor)
        {
            return;
        }

        if (pauseStatus)
        {
            SaveCurrentSceneAndPlayerData(false);
            Notifications.ScheduleNotifications();
        }
        else
        {
            Notifications.ClearAllNotifications();
            Component_MonsterHome.Application_UnSuspended();
            UnityCustomEventSender.Application_UnSuspended();
            AndroidBackPathItem.ResetAndInitStack();
        }
    }

    void OnApplicationQuit()
    {
        RunShutdownTasks();
    }

    /// <summary>
    /// On Android the player confirms exiting first; elsewhere the shutdown save runs at once.
    /// </summary>
    public void Quit()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string title = ScriptLocalization.Script.Android_BackExitConfirm_Header;
            string body =  ScriptLocalization.Script.Android_BackExitConfirm_Body;
            string exit = ScriptLocalization.Script.Button_Exit;
            string cancel = ScriptLocalization.Script.Button_Cancel;

            GuiManager.ShowModal_2Button(title, body, exit, cancel, AndroidQuitConfirmed, null, null, true);
        }
        else
        {
            RunShutdownTasks();
        }
    }

    //This function might NEVER have run, it should not be relied on. It exists to just put the app into pause state right before quitting if thay have enabled the force quit.
    private void AndroidQuitConfirmed()
    {
        RunShutdownTasks();

        // Moves the Unity activity to the background instead of ending the process.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call<bool>("moveTaskToBack", true);
    }

    //Cloud sync may happen on separate thread than this.
    private void RunShutdownTasks()
    {
        // Shutdown only saves locally; the cloud is told the sync was skipped.
        IsShuttingDown = true;
        Globals.LogUnityMessage("Shutting Down...");

        SaveCurrentSceneAndPlayerData(false);
    }

    //This function gets called while exiting a level
    private void TrySaveLevel_OrResetCompletedLevel()
    {
        // Nothing is saved when no level is loaded or the level's data says it does not save.
        if (CurrentLevel == null || !CurrentLevel.Data.Saves) { return; }

        // Monster data is copied from the level before it is either saved or thrown away.
        OwnedMonsterManager.UpdateAllOwnedMonsterDataFromCurrentLevel();

        if (DeleteCurrentLevel)
        {
            // Deleting the level resets its exit counter, removes the save and its backup, and
            // resets the current goals.
            CurrentLevel.Data.TimesExitedWithoutEnd = 0;
            SaveLoad.DeleteFile(CurrentLevel.SaveFileName);
            SaveLoad.DeleteFile(CurrentLevel.BackupSaveFileName);
            GoalManager.ResetCurrentGoals();

            DeleteCurrentLevel = false;
        }
        else
        {
            // Normal exit: the level and the home stats are saved.
            SaveLoad.SaveCurrentLevel();
            SaveLoad.TrySaveHomeStats();
        }
    }

    #region Tutorial Control
    public static bool TutorialOn = true;
    #endregion Tutorial Control
    /// <summary>
    /// Parameterless callback type, as needed by callers that pass plain void methods.
    /// </summary>
    public delegate void Delegate_VoidNoParams();
}
