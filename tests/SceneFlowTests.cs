/*
 * Each test starts from a new install, drives the game as a player would, and checks what is
 * shown, scheduled or written to disk. It taps UI handlers by method name, sends pause messages,
 * presses Escape and runs frames until a game state is reached. EnterLevel and LeaveForMap wrap a
 * level load and the world-map button and wait for the state that follows. The local Start clears
 * level records and A/B flags before GameTests.Start, so they are read again. Dispose undoes the
 * static level data, settings flags and cost increments the tests change, because that state
 * outlives a single test. The save tests read the data folder's files directly to compare backups
 * and find leftover temp files.
 */
using System;
using System.IO;
using System.Linq;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.Notifications;
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>Scene changes and their saves, pause, prompts and back, the save files.</summary>
public class SceneFlowTests : IDisposable
{
    /// <summary>
    /// The level most tests enter; WinAndReturn wins it, and the save tests check its map record.
    /// </summary>
    const string k_level = "Level_Grasslands_1";

    /// <summary>
    /// Settings keys in the "mdsettingsctx" context that the backend answer sets; removing them
    /// makes the next start set them again from that answer.
    /// </summary>
    static readonly string[] k_flags = { "sttg/localnotifenabled", "sttg/challengelevelsenabled" };

    /// <summary>The level records, cost increments and A/B flags these tests change go, as with a new process.</summary>
    public void Dispose()
    {
        // Replaces level records these tests altered in memory, such as a BoardWidth of -1 or the
        // added "Won_" records.
        LevelDataManager.ReloadFromSave();
        foreach (string flag in k_flags)
            Context.GetInstance().RemoveData("mdsettingsctx", flag);
        // A new dictionary drops increments a test set, such as "Egg" = 3 in the save test.
        PermaCostIncManager.PermaIncrements = new UberDictionary<string, int>("PermaIncrements", "PermaCostIncManager.cs");
    }

    static void EnterLevel(string levelID)
    {
        // The base camp is opened through GameTests.OpenCamp before its level is loaded.
        if (levelID == SaveData_Monster.k_baseCampLevelID) GameTests.OpenCamp();
        Game.Instance.LoadLevel(levelID);
        // The null check keeps the condition from throwing while the load has not yet set a
        // current level; && stops before State is read.
        GameTests.RunUntil(() => Game.GameState == GameStateID.InLevel && Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
    }

    static void LeaveForMap()
    {
        // Leaving a level this way runs the game's own save on the way to the map, which the
        // restore and backup tests depend on.
        Tap("InLevel_UIEventHandler", "Event_WorldMapButtonClicked");
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);
    }

    /// <summary>A start as a new process makes it: no level records read and no A/B flag put yet.</summary>
    static void Start()
    {
        // Emptying the records makes the next start read them from the save files, as a new
        // process would.
        LevelDataManager.LevelData.Clear();
        foreach (string flag in k_flags)
            Context.GetInstance().RemoveData("mdsettingsctx", flag);
        GameTests.Start();
    }

    /// <summary>A new install whose backend holds the given JSON (A/B answer, app settings).</summary>
    static void StartWithBackend(string backendJson)
    {
        // NewInstall returns the new data folder; the answer must be written there before Start so
        // that the first service init reads it.
        string dir = GameTests.NewInstall();
        File.WriteAllText(Path.Combine(dir, "GameBackend.json"), backendJson);
        Start();
    }

    static string ModalText(string name)
    {
        GameObject modal = GameTests.Find(name);
        // Null when no object of that name is found; otherwise the header text that tests compare
        // with localized strings.
        return modal == null ? null : modal.GetComponent<GuiModal>().Label_Header.text;
    }

    [Fact]
    public void EnterALevelFromTheMapAndLeave_ANewStartRestoresBoardCurrenciesAndMostRecentLevel()
    {
        GameTests.NewInstall();
        Start();
        // Tapping the level on the map opens its info panel, and the panel's play button loads the
        // level.
        Tap(k_level, "OnClick");
        Tap("LevelInfoPanel", "PlayLevelButtonClicked");
        GameTests.RunUntil(() => Game.GameState == GameStateID.InLevel && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
        // The stone is the one object whose saved cell is checked after the restart.
        DrawnObject stone = DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab("Stone_1_Root"));
        PlayerLoop.RunFrames(120);
        // The cell is recorded before leaving, so it can be compared with the restored stone.
        SaveData_DrawnObject placed = stone.GetSaveDataObject();
        LeaveForMap();
        int energy = Currencies.GetCurrencyAmount(CurrencyID.Energy);
        // Quit ends the run; the second Start has only the save files to restore from.
        GameTests.Quit();

        Start();
        Assert.Equal(k_level, Game.Instance.m_mostRecentLevelID);
        Assert.Equal(energy, Currencies.GetCurrencyAmount(CurrencyID.Energy));
        EnterLevel(k_level);
        // Assert.Single also proves that the reload made no duplicate stone.
        DrawnObject restored = Assert.Single(DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions["Stone_1_Root"]]);
        Assert.Equal((placed.m_cellX, placed.m_cellY), (restored.GetSaveDataObject().m_cellX, restored.GetSaveDataObject().m_cellY));
        LeaveForMap();
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ALevelThatFailsToLoadReturnsToTheMapAndLosesItsSave_ACampKeepsIts()
    {
        GameTests.NewInstall();
        Start();
        foreach (string levelID in new[] { k_level, "Level_Home" })
        {
            // Entering and leaving first writes a save file for the level, so its removal can be
            // seen.
            EnterLevel(levelID);
            LeaveForMap();
            LevelData data = LevelDataManager.LevelData[levelID];
            // A negative board width makes the next load fail, which sends the game back to the
            // map with no current level.
            data.BoardWidth = -1;
            Game.Instance.LoadLevel(levelID);
            GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);
            Assert.Null(Game.Instance.CurrentLevel);
            // The save survives only where IsAHomeArea is true: Level_Home keeps its file and the
            // regular level loses its own.
            Assert.Equal(data.IsAHomeArea, Level.LevelSaveFileExists(levelID));
        }
    }

    [Fact]
    public void PauseSchedulesTheNotificationsAtTheirTimes_ResumeClearsThem()
    {
        // ln_enabled in the A/B config turns the local-notification flag on; without it nothing
        // would be scheduled.
        StartWithBackend("{\"abTest\":{\"test\":\"t\",\"variant\":\"v\",\"config\":{\"ln_enabled\":\"true\"}}}");
        Game game = Game.Instance;
        game.Notifications.isLocalNotificationsOn = true;
        // Three short of a full chalice: the next in its time, then two more.
        Currencies.Charge(CurrencyID.Energy, Currencies.GetCurrencyAmount(CurrencyID.Energy) - Currencies.CurrencyCaps[CurrencyID.Energy] + 3);
        // The first missing point arrives when the running timer ends, and each of the other two
        // takes k_energyEveryNSeconds.
        int chaliceSeconds = Currencies.s_nextEnergyTime.SecondsLeft + 2 * Currencies.k_energyEveryNSeconds;
        // A dragon home in the camp with two sleepers, the first waking in 100 s; each sleeps 5 minutes.
        WriteHomeWithSleepers(100);

        // Pausing writes the player data and schedules four notifications: a full chalice, one day
        // and seven days without play, and dragons awake.
        game.SendMessage("OnApplicationPause", true);
        Assert.True(File.Exists(Path.Combine(GGSave.saveDirectory, "_PlayerData.txt")));
        DateTime now = DateTime.Now;
        Assert.Equal(4, LocalNotifications.All.Count);
        AssertScheduled(ScriptLocalization.Script.Notifications_Energy_Full, now.AddSeconds(chaliceSeconds));
        AssertScheduled(ScriptLocalization.Script.Notifications_1Day_NoPlay, now.AddDays(1));
        AssertScheduled(ScriptLocalization.Script.Notifications_7Days_NoPlay, now.AddDays(7));
        // The second sleeper wakes 300 s after the first, so with the first at 100 s the notice
        // comes at 400 s.
        AssertScheduled(ScriptLocalization.Script.Notifications_Dragons_Awake, now.AddSeconds(100 + 300));

        // Resuming clears everything the pause scheduled.
        game.SendMessage("OnApplicationPause", false);
        Assert.Empty(LocalNotifications.All);

        // The camp was left 200 s after the first sleeper's time: the second still wakes 100 s from now.
        WriteHomeWithSleepers(-200);
        game.SendMessage("OnApplicationPause", true);
        AssertScheduled(ScriptLocalization.Script.Notifications_Dragons_Awake, DateTime.Now.AddSeconds(100));

        // With the player's toggle off nothing is scheduled.
        game.SendMessage("OnApplicationPause", false);
        // The player's toggle is checked on each pause, even though the A/B flag stays on.
        game.Notifications.isLocalNotificationsOn = false;
        game.SendMessage("OnApplicationPause", true);
        Assert.Empty(LocalNotifications.All);
    }

    static void WriteHomeWithSleepers(int secondsToFirstWake)
    {
        SaveData_DrawnObject home = DrawnObject.Create_SaveData(MatchObjectDefinition.Definitions["Dragon_Home_1_Root"]);
        home.m_exists_monsterHome = true;
        home.m_monsterHomeComponent = new SaveData_MonsterHome();
        home.m_monsterHomeComponent.m_sleeperGuids.AddRange(new ulong[] { 1, 2 });
        home.m_monsterHomeComponent.m_existsSleepAppt = true;
        // The appointment is the new TimeStamp's value shifted by the signed offset; the cast
        // through long lets -200 move it into the past before it goes back to ulong.
        home.m_monsterHomeComponent.m_sleepTimeAppointment = new TimeStamp((ulong)((long)new TimeStamp().m_timestamp + secondsToFirstWake));
        SaveData_Level camp = new SaveData_Level();
        camp.m_levelID = "Level_Home";
        camp.m_drawnObjectsData.Add(home);
        // The camp file is written directly, so the pause reads these sleepers from disk.
        SaveLoad.WriteFile("Level_Home.txt", camp.Write);
    }

    static void AssertScheduled(string text, DateTime at)
    {
        LocalNotifications.Scheduled scheduled = Assert.Single(LocalNotifications.All, n => n.text == text);
        // The allowed gap is ±3 s because "now" is taken after the pause has already scheduled the
        // notification.
        Assert.InRange((scheduled.fireTime - at).TotalSeconds, -3, 3);
    }

    [Fact]
    public void TheUpdatePromptShowsOnceWhenTheLiveVersionIsNewer()
    {
        // A live version newer than the running app's shows the update prompt on the first start.
        StartWithBackend("{\"appSettings\":{\"mergedragonsa\":{\"CurrentVersion\":\"1.0.1\"}}}");
        Assert.Equal(ScriptLocalization.Script.Dialog_Update_NewVersion_Title, ModalText("Modal_1Button"));
        Tap("Modal_1Button", "Event_Button1");
        // After the prompt is dismissed, a round trip through a level must not show it again.
        EnterLevel(k_level);
        LeaveForMap();
        Assert.Null(ModalText("Modal_1Button"));

        // When the live version is not newer, no prompt is shown.
        StartWithBackend("{\"appSettings\":{\"mergedragonsa\":{\"CurrentVersion\":\"1.0.0\"}}}");
        Assert.Null(ModalText("Modal_1Button"));
    }

    [Fact]
    public void AfterAWinTheMapAsksForNotificationsAt5And40LevelsWon_AndForARatingAt16()
    {
        GameTests.NewInstall();
        Start();
        // WinAndReturn(n) means n + 1 levels won: 3 gives 4 and no prompt, 4 gives 5 and the
        // notification ask, 15 gives 16 and the rating ask, and 39 gives 40 and the second
        // notification ask.
        Assert.Null(WinAndReturn(3));
        Assert.Equal(ScriptLocalization.Script.Notifications_AskPermission_Header, WinAndReturn(4));
        // Answers the two-button prompt with its second button, then closes the one-button modal
        // that follows.
        Tap("Modal_2Button", "Event_Button2");
        Tap("Modal_1Button", "Event_Button1");
        Assert.Null(WinAndReturn(10));
        Assert.Equal(ScriptLocalization.Script.Dialog_PreRate_Title, WinAndReturn(15));
        Tap("Modal_2Button", "Event_Button2");
        Tap("Modal_1Button", "Event_Button1");
        Assert.Null(WinAndReturn(20));
        Assert.Equal(ScriptLocalization.Script.Notifications_AskPermission_Header, WinAndReturn(39));
        // The 40-win ask is recorded in its own flag, separate from the 5-win one.
        Assert.True(Game.Instance.NotificationPermissionPromptShown_2);
    }

    /// <summary>With otherWins other levels won, wins the first level and goes back to the map:
    /// the header of the modal shown there, or null.</summary>
    static string WinAndReturn(int otherWins)
    {
        // Drops the "Won_" records of earlier calls, so each call counts only its own otherWins.
        LevelDataManager.ReloadFromSave();
        // Every added record copies the same table row and then gets its own ID and the completed
        // mark.
        ExcelRow row = new ExcelTextDatabase("_Data_Levels", "Levels").Rows[2];
        for (int i = 0; i < otherWins; i++)
        {
            LevelData won = new LevelData(row);
            won.LevelID = "Won_" + i;
            won.EverCompleted = true;
            LevelDataManager.LevelData.Add(won.LevelID, won);
        }
        EnterLevel(k_level);
        Game.Instance.LevelCompleted();
        // One frame lets the game handle the completion before the map button is tapped.
        PlayerLoop.RunFrame();
        LeaveForMap();
        return ModalText("Modal_2Button");
    }

    [Fact]
    public void BackLeavesALevel_OnTheMapItAsksToExit_AndExitSendsTheAppToTheBackground()
    {
        GameTests.NewInstall();
        Start();
        // Resuming starts the back path anew, as a new start of the program does.
        Game.Instance.SendMessage("OnApplicationPause", false);
        EnterLevel(k_level);
        // In a level, back leaves to the map.
        Input.PressKey(KeyCode.Escape);
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);

        // A level's info panel open: back closes it first.
        Tap(k_level, "OnClick");
        // While the info panel is open, back only closes the panel and asks nothing.
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.RunFrame();
        Assert.False(Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanel.gameObject.activeSelf);
        Assert.Null(ModalText("Modal_2Button"));

        // On the bare map, the second back opens the exit question.
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.RunFrame();
        Assert.Equal(ScriptLocalization.Script.Android_BackExitConfirm_Header, ModalText("Modal_2Button"));
        // A third back closes that question unanswered.
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.RunFrame();
        Assert.Null(ModalText("Modal_2Button"));

        // A fourth back opens the question again so that its confirm button can be tapped.
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.RunFrame();
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // The confirm's call to the platform activity is only visible as console output, so that
        // output is captured here.
        Console.SetOut(log);
        try { Tap("Modal_2Button", "Event_Button1"); }
        finally { Console.SetOut(console); }
        Assert.Contains("currentActivity.moveTaskToBack(True)", log.ToString());
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void PlayerDataAndOwnedDragonsGoThroughTheirTempFile_KeepThePreviousAsBackup_AndReadBackEqual()
    {
        string dir = GameTests.NewInstall();
        Start();
        Currencies.Credit(CurrencyID.Coins, 40);
        Currencies.Credit(CurrencyID.Premium, 7);
        PermaCostIncManager.PermaIncrements["Egg"] = 3;
        Game.Instance.m_mostRecentLevelID = k_level;
        Game.Instance.NotificationPermissionPromptShown_1 = true;
        SaveData_DrawnObject dragon = DrawnObject.Create_SaveData(MatchObjectDefinition.Definitions["Dragon_Grass_1_Root"]);
        dragon.m_monsterData.SetHomeAndCurrentIDsToBaseCamp();
        dragon.m_cellX = 3;
        OwnedMonsterManager.OwnedMonsters[dragon.m_guid] = dragon;
        SaveLoad.SavePlayerData();
        SaveLoad.SaveAllOwnedMonsters();
        // The bytes of the first save, which the second save must keep as the backup.
        byte[] previous = File.ReadAllBytes(Path.Combine(dir, "_PlayerData.txt"));
        Currencies.Credit(CurrencyID.Coins, 1);
        SaveLoad.SavePlayerData();
        SaveLoad.SaveAllOwnedMonsters();
        // A new save moves the previous file to _BACKUP, and no _TEMP file is left behind.
        Assert.Equal(previous, File.ReadAllBytes(Path.Combine(dir, "_PlayerData_BACKUP.txt")));
        Assert.Empty(Directory.GetFiles(dir, "*_TEMP.txt"));

        // The coins are read back rather than assumed to be 41, because the starting balance is
        // added to the two credits.
        int coins = Currencies.CurrencyAmounts[CurrencyID.Coins];
        // Every value is reset in memory, so the asserts below can only pass if the loads read
        // them back from the files.
        Currencies.Init();
        PermaCostIncManager.PermaIncrements = new UberDictionary<string, int>("PermaIncrements", "PermaCostIncManager.cs");
        Game.Instance.m_mostRecentLevelID = string.Empty;
        Game.Instance.NotificationPermissionPromptShown_1 = false;
        OwnedMonsterManager.OwnedMonsters.Clear();
        SaveLoad.LoadPlayerData();
        SaveLoad.LoadAllOwnedMonsters();
        Assert.Equal(coins, Currencies.CurrencyAmounts[CurrencyID.Coins]);
        Assert.Equal(7, Currencies.CurrencyAmounts[CurrencyID.Premium]);
        Assert.Equal(3, PermaCostIncManager.PermaIncrements["Egg"]);
        Assert.Equal(k_level, Game.Instance.m_mostRecentLevelID);
        Assert.True(Game.Instance.NotificationPermissionPromptShown_1);
        SaveData_DrawnObject read = OwnedMonsterManager.OwnedMonsters[dragon.m_guid];
        // SetHomeAndCurrentIDsToBaseCamp sets both the home and the current level IDs, which read
        // back as Level_Home.
        Assert.Equal((dragon.m_prefabName, 3, "Level_Home", "Level_Home"), (read.m_prefabName, read.m_cellX, read.m_monsterData.m_homeLevelID, read.m_monsterData.m_currentLevelID));
    }

    [Fact]
    public void AnUnreadableFileIsReadFromItsBackup_AndASceneChangeKeepsTheMapsPreviousRecord()
    {
        string dir = GameTests.NewInstall();
        Start();
        Currencies.Credit(CurrencyID.Coins, 5);
        SaveLoad.SavePlayerData();
        Currencies.Credit(CurrencyID.Coins, 5);
        SaveLoad.SavePlayerData();
        // The main file becomes unreadable, while its backup still holds the first save.
        File.WriteAllText(Path.Combine(dir, "_PlayerData.txt"), "broken");
        Currencies.Init();
        SaveLoad.LoadPlayerData();
        // The backup holds the first save, which had 5 coins, not the 10 of the second.
        Assert.Equal(5, Currencies.CurrencyAmounts[CurrencyID.Coins]);

        // The map file is written twice in a save on the map; its backup still holds the save before.
        LevelData level = LevelDataManager.LevelData[k_level];
        EnterLevel(k_level);
        LeaveForMap();
        byte[] previous = File.ReadAllBytes(Path.Combine(dir, "WorldMap.txt"));
        // Changing the high score makes the next map file differ from the previous one.
        level.HighScore = 99;
        EnterLevel(k_level);
        // Entering the level saves the map again, and its backup must match the file written when
        // the map was last left.
        Assert.Equal(previous, File.ReadAllBytes(Path.Combine(dir, "WorldMap_BACKUP.txt")));
        LeaveForMap();
    }
}
