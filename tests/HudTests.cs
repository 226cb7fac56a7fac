/*
 * Drives a fresh install of the game through its in-level HUD with xUnit facts. Each test taps UI
 * handlers by name, steps the player loop and asserts the state it reaches. StartIn clears two
 * settings keys and all level data before Start, marks earlier levels won, then Enter loads the
 * level and waits until it is playing. Skip and WinAllGoals spend gems through each goal's panel,
 * and each test ends with GameTests.Quit. Tests that write settings remove them again in finally
 * blocks, so the next test starts from the same defaults.
 */
using BrataRen.Framework.Context;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>A level's HUD and goals, the victory chests.</summary>
public class HudTests
{
    /// <summary>
    /// The getter reads the singleton on every access instead of caching it, so each use sees
    /// whatever handler is current after a quit, restart or level load.
    /// </summary>
    static InLevel_UIEventHandler UI
    {
        get { return Singleton<InLevel_UIEventHandler>.Instance; }
    }

    /// <summary>A new install, in a new process, entering the level given.</summary>
    static void StartIn(string levelID, params string[] levelsWon)
    {
        GameTests.NewInstall();
        // Both keys are removed after NewInstall but before Start, so the game starts with them
        // unset.
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/challengelevelsenabled");
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/retentionchestsenabled");
        // Clearing level data keeps completion flags from an earlier test in the same process out
        // of this one.
        LevelDataManager.LevelData.Clear();
        GameTests.Start();
        // Completion is set after Start, on the level data the running game holds, and before
        // Enter, so the level loads already seeing those wins.
        foreach (string won in levelsWon)
            LevelDataManager.LevelData[won].EverCompleted = true;
        Enter(levelID);
    }

    static void Enter(string levelID)
    {
        // When the target is the base camp, it is opened first; other levels load directly.
        if (levelID == SaveData_Monster.k_baseCampLevelID) GameTests.OpenCamp();
        Game.Instance.LoadLevel(levelID);
        // The ID check keeps the wait from ending on the previous level, which can still be
        // Playing while the new one loads.
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.ID == levelID && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
    }

    static int Gems
    {
        get { return Currencies.GetCurrencyAmount(CurrencyID.Premium); }
        // The setter writes the amount table directly, so it sets a balance rather than granting
        // or spending gems.
        set { Currencies.CurrencyAmounts[CurrencyID.Premium] = value; }
    }

    static bool OnBoard(string prefabName)
    {
        MatchObjectDefinition def = MatchObjectDefinition.Definitions[prefabName];
        // A definition never drawn has no key in the table, and the Count check covers a list that
        // exists but is empty.
        return DrawnObject.DrawnObjectLists.ContainsKey(def) && DrawnObject.DrawnObjectLists[def].Count > 0;
    }

    /// <summary>Opens the goal's panel and pays its gems to skip it.</summary>
    static void Skip(int goal)
    {
        // The panel is shown first so that the SkipQuest tap acts on this goal index.
        UI.ShowGoalInfoPanel(goal);
        Tap(UI.gameObject, "SkipQuest");
    }

    [Fact]
    public void AGoalsPanelShowsItsProgress_SkippingItForGemsCompletesItAndDropsTheReward_ToWinAndOptions()
    {
        StartIn("Level_Grasslands_1");
        Tap(UI.gameObject, "Goal1_InfoPanelToggle");
        Assert.True(UI.Universal_Goals_InfoPanel.activeSelf);
        // Before any play, goal 1 of this level needs 2 objects and costs 5 gems to skip.
        Assert.Equal("0/2", UI.Universal_Goals_ObjectiveCount.text);
        Assert.Equal("5", UI.SkipQuestCostLabel.text);
        Assert.False(UI.GoalStarNewLabels[0].activeSelf);

        DrawnObject.Create("Life_Flower_2_Root");
        // One created flower counts toward the goal; after 100 frames both the progress popup and
        // the panel read 1/2.
        PlayerLoop.RunFrames(100);
        Assert.Equal("1/2", UI.GoalProgressPopups[0].m_countLabel.text);
        Assert.Equal("1/2", UI.Universal_Goals_ObjectiveCount.text);

        Gems = 7;
        Tap(UI.gameObject, "SkipQuest");
        // With 7 gems and a cost of 5, the skip leaves 2.
        Assert.Equal(2, Gems);
        Assert.True(UI.GoalButtons_Full[0].activeSelf);
        Assert.False(UI.GoalButtons_Empty[0].activeSelf);
        Assert.True(UI.Universal_Goals_CompleteStamp.activeSelf);
        // Right after the skip the reward chest is not on the board yet; it appears only after
        // more frames run.
        Assert.False(OnBoard("Chest_Basic_1_Root"));
        PlayerLoop.RunFrames(100);
        Assert.True(OnBoard("Chest_Basic_1_Root"));
        Tap(UI.gameObject, "Goal1_InfoPanelToggle");
        // Reopening a completed goal's panel hides its objective count.
        Assert.False(UI.Universal_Goals_ObjectiveCount.gameObject.activeInHierarchy);

        Tap(UI.gameObject, "ToWinGoal_InfoPanelToggle");
        Assert.True(UI.ToWinPanel.gameObject.activeSelf);
        Assert.Equal("x1", UI.ToWinPanel.m_targetCountLabel.text);
        Tap(UI.gameObject, "LevelOptionsButtonClicked");
        Assert.True(UI.Modal_LevelOptions.gameObject.activeSelf);
        // The options modal pauses the game until Event_Resume is tapped.
        Assert.True(Game.PausedByPlayer);
        Tap(UI.Modal_LevelOptions.gameObject, "Event_Resume");
        Assert.False(Game.PausedByPlayer);

        // Reset asks first, then starts the level over: its goals anew, its reward gone.
        Tap(UI.gameObject, "LevelOptionsButtonClicked");
        Tap(UI.Modal_LevelOptions.m_resetButton, "Event_ResetLevel");
        // Answering the reset prompt with Button2 leaves the level untouched, so goal 0 stays
        // complete.
        Tap(GameTests.Find("Modal_2Button"), "Event_Button2");
        Assert.True(Game.Instance.CurrentLevel.Data.ActiveStarGoals[0].Complete);
        Level played = Game.Instance.CurrentLevel;
        // The options modal is still open, so reset can be tapped again without reopening it.
        Tap(UI.Modal_LevelOptions.m_resetButton, "Event_ResetLevel");
        Tap(GameTests.Find("Modal_2Button"), "Event_Button1");
        // The level object is replaced on reset, so the wait compares against the old reference
        // rather than the ID.
        GameTests.RunUntil(() => Game.Instance.CurrentLevel != played && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
        Assert.False(Game.Instance.CurrentLevel.Data.ActiveStarGoals[0].Complete);
        Assert.False(OnBoard("Chest_Basic_1_Root"));
        // A reset level is not left paused, even though it was started from the options modal.
        Assert.False(Game.PausedByPlayer);
        GameTests.Quit();
    }

    [Fact]
    public void WithoutTheGemsASkipOpensTheGemStoreAndLeavesTheGoal_ADoneGoalCannotBeSkipped()
    {
        StartIn("Level_Grasslands_1");
        Gems = 4;
        // 4 gems is under the 5-gem cost, so the skip spends nothing and opens the gem store
        // instead.
        Skip(0);
        Assert.Equal(4, Gems);
        Assert.False(Game.Instance.CurrentLevel.Data.ActiveStarGoals[0].Complete);
        Assert.True(UI.IsAnyShopShowing);
        Assert.True(UI.SkipQuestPanel.activeSelf);

        Gems = 15;
        Tap(UI.gameObject, "SkipQuest");
        // With 15 gems, the first tap pays 5 and completes the goal; the second tap finds the goal
        // done and spends nothing, leaving 10.
        Tap(UI.gameObject, "SkipQuest");
        Assert.Equal(10, Gems);
        Assert.False(UI.SkipQuestPanel.activeSelf || UI.SkipQuestCostLabel.gameObject.activeInHierarchy);
        GameTests.Quit();
    }

    /// <summary>
    /// rewards is the number of objects the bring-home menu should list: none for the first level,
    /// two for the third.
    /// </summary>
    [Theory]
    [InlineData("Level_Grasslands_1", 0)]
    [InlineData("Level_Grasslands_3", 2)]
    public void TheLastGoalWinsTheLevel_TheBringHomeMenuListsTheRewardsOnceTheyAreUnlocked_TheMapCountsThem(string levelID, int rewards)
    {
        StartIn(levelID);
        WinAllGoals();

        Assert.Equal(LevelStateID.Complete, Game.Instance.CurrentLevel.State);
        Assert.False(UI.GoalButtons_Full[0].activeSelf);
        // The bring-home menu appears only when there are rewards, and the level-complete banner
        // waits until that menu is dismissed.
        Assert.Equal(rewards > 0, UI.BringHomeMenu_Container.gameObject.activeSelf);
        if (rewards > 0)
        {
            Assert.Equal(rewards.ToString(), UI.BringHomeMenu_SelectedObjectCount.text);
            Assert.False(UI.Headline_LevelCompleteBanner.activeSelf);
            Tap(UI.gameObject, "DoneWithBringHomeMenuClicked");
            Assert.False(UI.BringHomeMenu_Container.gameObject.activeSelf || UI.BringHomeMenu_SelectedObjectCount.gameObject.activeInHierarchy);
        }
        Assert.True(UI.Headline_LevelCompleteBanner.activeSelf);
        Assert.True(UI.Win_Star1_Full.activeSelf);

        UI.Event_WorldMapButtonClicked();
        GameTests.RunUntil(() => Game.InWorld && Singleton<WorldMap_UIEventHandler>.Exists);
        // One more frame runs after the world map exists, before the loot button is read.
        PlayerLoop.RunFrame();
        Component_NGUI_LevelLootWorldButton loot = Singleton<WorldMap_UIEventHandler>.Instance.LevelLootWorldButton;
        Assert.Equal(rewards > 0, loot.gameObject.activeSelf);
        if (rewards > 0)
        {
            // The expected count is written out as "2", which matches the only nonzero rewards
            // case.
            Assert.Equal("2", loot.m_labelCount.text);
            Tap(loot.gameObject, "Event_Pressed");
            Assert.True(loot.m_transitionerForModal.IsShowing);
        }
        GameTests.Quit();
    }

    /// <summary>
    /// 100 gems funds a skip of every active goal; the 200 frames let rewards drop and the level
    /// reach Complete.
    /// </summary>
    static void WinAllGoals()
    {
        Gems = 100;
        for (int goal = 0; goal < Game.Instance.CurrentLevel.Data.ActiveStarGoals.Count; goal++)
            Skip(goal);
        PlayerLoop.RunFrames(200);
    }

    [Fact]
    public void AWinFillsAVictoryChestSlot_OneUnlocksAtATime_AReadyChestIsCollectedAndGoesHome_TheSlotsAreSaved()
    {
        string dir = GameTests.NewInstall();
        // The backend file written into the install enables retention chests through its test
        // config.
        System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "GameBackend.json"), "{\"abTest\":{\"test\":\"t\",\"variant\":\"v\",\"config\":{\"retention_chests_enabled\":true}}}");
        // The local key is cleared here and again in finally, so the setting does not carry over
        // between tests.
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/retentionchestsenabled");
        // Deleting the inventory starts the test with every chest slot empty.
        VictoryChestManager.DeleteChestsInventory();
        try
        {
            GameTests.Start();
            Enter("Level_Grasslands_3");
            WinAllGoals();
            Component_NGUI_VictoryChestsEntryButton chests = Singleton<Component_NGUI_VictoryChestsEntryButton>.Instance;
            Assert.True(chests.gameObject.activeSelf);
            // One win fills one slot, and the new chest waits for a tap to start unlocking.
            Assert.Equal("1", chests.m_chestCountLabel.text);
            Assert.Equal("Victory Chest\nTap to Unlock", chests.m_slot1Label.text);
            Tap(chests.gameObject, "Event_Slot1Pressed");
            Assert.True(VictoryChestManager.chestsInventory[0].IsUnlocking());
            Tap(UI.gameObject, "DoneWithBringHomeMenuClicked");
            UI.Event_WorldMapButtonClicked();
            GameTests.RunUntil(() => Game.InWorld);
            GameTests.Quit();

            // The in-memory inventory is deleted before restarting, so the next assertion passes
            // only if the slots were loaded from the save.
            VictoryChestManager.DeleteChestsInventory();
            GameTests.Start();
            Assert.True(VictoryChestManager.chestsInventory[0].IsUnlocking());
            Enter("Level_Grasslands_3");
            WinAllGoals();
            chests = Singleton<Component_NGUI_VictoryChestsEntryButton>.Instance;
            Assert.Equal("2", chests.m_chestCountLabel.text);
            Tap(chests.gameObject, "Event_Slot2Pressed");
            // Slot 2's tap does not start it while slot 1 is unlocking; it only shows the chest's
            // 30-second unlock time.
            Assert.False(VictoryChestManager.chestsInventory[1].m_hasStartedUnlocking);
            Assert.Equal("Victory Chest\n30s", chests.m_slot2Label.text);

            // Moving slot 1's start time back 30 seconds makes it ready without waiting; one frame
            // refreshes both labels, and slot 2 then offers to unlock.
            VictoryChestManager.chestsInventory[0].m_timeUnlockStarted -= System.TimeSpan.FromSeconds(30);
            PlayerLoop.RunFrame();
            Assert.Equal("Victory Chest\nReady! Tap to collect.", chests.m_slot1Label.text);
            Assert.Equal("Victory Chest\nTap to Unlock", chests.m_slot2Label.text);
            Tap(chests.gameObject, "Event_Slot1Pressed");
            // Collecting the ready chest leaves one chest and an empty slot 1, and adds the chest
            // to the bring-home items.
            Assert.Equal("1", chests.m_chestCountLabel.text);
            Assert.Equal(string.Empty, chests.m_slot1Label.text);
            Assert.Contains("Chest_Victory_1_Root", SaveLoad.GetBringHomeItems());
        }
        finally
        {
            Context.GetInstance().RemoveData("mdsettingsctx", "sttg/retentionchestsenabled");
            GameTests.Quit();
        }
    }

    static bool Fogged(int x, int y)
    {
        // The coordinates are board cells of the current singleton board.
        return Singleton<Board>.Instance.GetCell(x, y).Fogged;
    }

    [Fact]
    public void InCampTheStarTallyCountsDoneGoals_AFogGoalDoneByPlayLiftsItsFog_APremiumLandOnSaleOnlyOpensItsSale()
    {
        // The first premium land is on sale, the second not; no bundle is.
        Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumlandenabled", true, true);
        Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumland2state", 0, true);
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/timedchestbundlesenabled");
        try
        {
            InCampPlay();
        }
        finally
        {
            // Both premium-land keys are removed even when an assertion fails, so later tests see
            // them unset.
            Context.GetInstance().RemoveData("mdsettingsctx", "sttg/premiumlandenabled");
            Context.GetInstance().RemoveData("mdsettingsctx", "sttg/premiumland2state");
        }
    }

    static void InCampPlay()
    {
        StartIn("Level_Home");
        Assert.False(UI.ModalTimedBundle.transitioner.IsShowing);
        // The star tally stays hidden until a goal in the camp is done.
        Assert.False(UI.StarTally_Obj.activeSelf);
        Gems = 15;
        // The counter is read before the skip; the skip adds the full 15 gems to it, so a skip
        // counts as spending, unlike the Gems setter.
        int spent = BrataRen.MergeDragons.InnerMetrics.GemsSpent;
        Skip(0);
        Assert.Equal(spent + 15, BrataRen.MergeDragons.InnerMetrics.GemsSpent);
        PlayerLoop.RunFrames(200);
        // After the frames run, the tally shows the one completed goal.
        Assert.Equal("1", UI.StarTally_Label.text);
        Tap(UI.gameObject, "StarTallyTapped");
        GameObject modal = GameTests.Find("Modal_1Button");
        Assert.Equal("You have earned 1 stars in your camp.", modal.GetComponent<GuiModal>().Label_Body.text);
        Tap(modal, "Event_Button1");

        Tap(GameTests.Find("FogArea_0"), "OnMouseUpAsButton");
        Assert.True(UI.FogGoals_InfoPanel.activeSelf);
        Assert.Equal("0/2", UI.FogGoals_ObjectiveCount.text);
        Assert.StartsWith("Make 2 ", UI.FogGoals_GoalText.text);
        // The label is overwritten so the next assertion can tell whether the second tap on the
        // same area rewrote the count; it does not.
        UI.FogGoals_ObjectiveCount.text = "as shown";
        Tap(GameTests.Find("FogArea_0"), "OnMouseUpAsButton");
        Assert.Equal("as shown", UI.FogGoals_ObjectiveCount.text);
        Tap(UI.gameObject, "FogGoalInfoPanelClicked");
        Assert.False(UI.FogGoals_GoalText.gameObject.activeInHierarchy);

        Tap(GameTests.Find("FogArea_1"), "OnMouseUpAsButton");
        Component_NGUI_PremiumLand premium = UI.FogGoals_PremiumLand_InfoPanel.GetComponent<Component_NGUI_PremiumLand>();
        Assert.True(premium.gameObject.activeSelf);
        // Before play meets the fog goals, the premium land's purchase button is disabled.
        Assert.False(premium.PurchaseButton.isEnabled);
        Tap(premium.gameObject, "Event_HidePressed");

        // Play: the dragon book merges the camp's five dragons into two of the next, which every fog goal asks for.
        var console = new System.IO.StringWriter();
        // Console output is captured so the analytics line logged by the unfogging can be checked
        // afterwards.
        System.IO.TextWriter original = System.Console.Out;
        System.Console.SetOut(console);
        try
        {
            Tap(GameTests.Find("Obj_DragonBookButton"), "Open");
            Tap(GameTests.Find("ScrollItem_Dragon_Crimson_1_Root"), "Event_MergeButtonClicked");
            Tap(GameTests.Find("Modal_2Button"), "Event_Button1");
            // One frame lets the merge result settle before the fog areas are checked.
            PlayerLoop.RunFrame();
        }
        finally { System.Console.SetOut(original); }
        // Meeting the goal removes FogArea_0 and clears cell (0, 8).
        Assert.Null(GameTests.Find("FogArea_0"));
        Assert.False(Fogged(0, 8));
        Assert.Contains("[UnityAnalytics] Unfog_Home {\"fog_id\":\"FogArea_0\"", console.ToString());
        Assert.Null(GameTests.Find("FogArea_2"));
        // FogArea_2 is gone as well, yet cell (8, 8) stays fogged.
        Assert.True(Fogged(8, 8));
        Tap(GameTests.Find("FogArea_1"), "OnMouseUpAsButton");
        Assert.True(premium.PurchaseButton.isEnabled);
        Tap(premium.gameObject, "Event_PurchaseButtonPressed");
        // Once the goal is met, the premium panel's purchase button is enabled, but pressing it
        // still leaves (8, 8) fogged.
        Assert.True(Fogged(8, 8));

        // The goals are saved with the camp.
        UI.Event_WorldMapButtonClicked();
        GameTests.RunUntil(() => Game.InWorld);
        // Leaving for the map and entering again reloads the camp, so the fog assertions below
        // read the saved state.
        Enter("Level_Home");
        PlayerLoop.RunFrame();
        Assert.False(Fogged(0, 8));
        Assert.True(Fogged(8, 8));
        GameTests.Quit();
    }

    [Fact]
    public void TheScrollLockShowsAfterAWin_ATapTurnsItOverAndTheNextLevelKeepsIt()
    {
        StartIn("Level_Grasslands_1");
        // Before any level is won, the scroll lock button is hidden.
        Assert.False(UI.ScrollLockButton.gameObject.activeSelf);
        LevelDataManager.LevelData["Level_Grasslands_1"].EverCompleted = true;
        Enter("Level_Grasslands_2");
        Component_NGUI_Button_ScrollLock scrollLock = UI.ScrollLockButton;
        // Marking the first level won makes the button show in the next level, starting in its
        // locked state.
        Assert.True(scrollLock.gameObject.activeSelf);
        Assert.True(scrollLock.Obj_LabelLocked.activeSelf);

        Tap(scrollLock.gameObject, "Event_ButtonPressed");
        // A tap turns scroll lock off and swaps which label is shown.
        Assert.False(Game.Instance.ScrollLockActive);
        Assert.True(scrollLock.Obj_LabelUnlocked.activeSelf);
        Assert.False(scrollLock.Obj_LabelLocked.activeSelf);

        Enter("Level_Grasslands_1");
        // Back in the first level, the button still shows unlocked.
        Assert.True(UI.ScrollLockButton.Obj_LabelUnlocked.activeSelf);
        // Scroll lock is turned back on so the next test starts with it active.
        Game.Instance.ScrollLockActive = true;
        GameTests.Quit();
    }

    [Fact]
    public void AnObjectMadeForTheFirstTimeShowsTheDiscoveryButton_ItsCardMarksItFound_CardsWaitingLastARestart()
    {
        StartIn("Level_Grasslands_1");
        // The level's objects, made for the first time as it loaded, wait for their cards once play starts.
        Assert.True(UI.DiscoveryHudButton.gameObject.activeSelf);
        MatchObjectDefinition def = MatchObjectDefinition.Definitions["Egg_Grass_1_Root"];
        // The egg is reset to undiscovered and the list cleared, so this test's own creations are
        // the only entries.
        def.m_discoveryState = DiscoveryItemStateID.Undiscovered;
        Menu_ItemsDiscovered.NewDiscoveryList.Clear();

        DrawnObject.Create("Egg_Grass_1_Root");
        DrawnObject.Create("Egg_Grass_1_Root");
        // Creating the egg twice still yields a single waiting card.
        Assert.Single(Menu_ItemsDiscovered.NewDiscoveryList);
        Assert.True(UI.DiscoveryHudButton.gameObject.activeSelf);
        Tap(UI.DiscoveryHudButton.gameObject, "Pressed");
        Assert.True(UI.DiscoveryMenu.gameObject.activeSelf);
        Assert.Equal(def.Name, UI.DiscoveryMenu.m_nameLabel.text);

        Tap(UI.DiscoveryMenu.gameObject, "Event_Close");
        Assert.Equal(DiscoveryItemStateID.Discovered, def.m_discoveryState);
        // Closing the card marks the egg Discovered, and the button hides because no cards remain.
        Assert.False(UI.DiscoveryHudButton.gameObject.activeSelf);
        UI.DiscoveryHudButton.gameObject.SetActive(true);
        Tap(UI.DiscoveryHudButton.gameObject, "Pressed");
        // With nothing waiting, pressing a button forced active only hides it again.
        Assert.False(UI.DiscoveryHudButton.gameObject.activeSelf);

        MatchObjectDefinition.Definitions["Coins_1_Root"].m_discoveryState = DiscoveryItemStateID.Undiscovered;
        // Coins are created undiscovered just before the quit, so their card is still waiting when
        // the game saves.
        DrawnObject.Create("Coins_1_Root");
        GameTests.Quit();
        Menu_ItemsDiscovered.NewDiscoveryList.Clear();
        GameTests.Start();
        // After a restart with the in-memory list cleared, the coins' card is restored but the
        // egg's, already seen, is not.
        Assert.Contains(Menu_ItemsDiscovered.NewDiscoveryList, d => d.PrefabName == "Coins_1_Root");
        Assert.DoesNotContain(Menu_ItemsDiscovered.NewDiscoveryList, d => d.PrefabName == "Egg_Grass_1_Root");
        Enter("Level_Home");
        Assert.True(UI.DiscoveryHudButton.gameObject.activeSelf);
        GameTests.Quit();
    }

    [Fact]
    public void TheTwitterButtonAsksOnceThenOpensTheSearch_TheMysticCloudLockShowsItsPictures()
    {
        StartIn("Level_Grasslands_1");
        Twitter_Button twitter = Singleton<Twitter_Button>.Instance;
        PlayerLoop.RunFrame();
        // One frame after the level loads, the button container is hidden.
        Assert.False(twitter.ButtonContainerObj.activeSelf);
        Tap(twitter.gameObject, "Event_Pressed");
        GameObject modal = GameTests.Find("Modal_1Button");
        Assert.Equal("Twitter", modal.GetComponent<GuiModal>().Label_Header.text);
        // The prompt is a one-button modal, so its second button stays inactive.
        Assert.False(modal.GetComponent<GuiModal>().Button2.activeSelf);
        var console = new System.IO.StringWriter();
        System.IO.TextWriter original = System.Console.Out;
        System.Console.SetOut(console);
        try { Tap(modal, "Event_Button1"); }
        finally { System.Console.SetOut(original); }
        // The console captures the OpenURL log, which holds the search address the confirm button
        // opens.
        Assert.Contains("Application.OpenURL: https://twitter.com/search?src=typd&q=%23mergedragons", console.ToString());

        Modal_MysticCloudLock cloudLock = UI.CloudDungeon_LockInfoPanel_Transitioner.GetComponent<Modal_MysticCloudLock>();
        cloudLock.Show();
        PlayerLoop.RunFrame();
        Assert.True(cloudLock.gameObject.activeSelf);
        // After one frame, the cloud lock panel has drawn its lock icon.
        Assert.True(cloudLock.m_drawnIcon_lock.HasDrawnObject);
        cloudLock.Hide();
        // Hiding the panel deactivates its game object.
        Assert.False(cloudLock.gameObject.activeSelf);
        GameTests.Quit();
    }
}
