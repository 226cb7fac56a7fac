/*
 * Drives the world map from xUnit by sending the same Unity messages a tap would, then checks the
 * markers, the level info panel, the camp countdown and the gem shortcut. StartNew resets the
 * install and the two settings flags, and Restart drops the in-memory level records before
 * starting the game again. Tests that need saved progress follow one order: edit LevelData, call
 * SaveLoad.SaveWorldMap, Quit, then Restart, so the map is rebuilt from what was saved. Tests that
 * turn a settings flag on remove it in a finally block, so later tests start with the flag off.
 */
using BrataRen.Framework.Context;
using UnityEngine;
using Xunit;

/// <summary>The world map: markers, the level info panel, the camp countdown and the gem shortcut.</summary>
public class WorldMapTests
{
    /// <summary>
    /// This is a const because attribute arguments must be constants, and the Theory rows below use
    /// it inside their InlineData arrays.
    /// </summary>
    const string k_level = "Level_Grasslands_1";

    /// <summary>A new install started in a new process, with the A/B flags off as without an answer.</summary>
    static void StartNew()
    {
        GameTests.NewInstall();
        // Both keys are removed before Restart, so the new start reads challenge levels and
        // retention chests as off. A test that wants either flag puts it back itself.
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/challengelevelsenabled");
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/retentionchestsenabled");
        Restart();
    }

    /// <summary>A new process has read no level records yet.</summary>
    static void Restart()
    {
        // Clearing the dictionary first means any record read after Start comes from this start,
        // not from whatever the previous run left in memory.
        LevelDataManager.LevelData.Clear();
        GameTests.Start();
    }

    static Component_NGUI_LevelInfoPanel Panel
    {
        get { return Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanel; }
    }

    static WorldMapLocation Marker(string levelID)
    {
        return Singleton<WorldMapManager>.Instance.GetLocationForLevelID(levelID);
    }

    static void TapMarkerAndPlay(string levelID)
    {
        // The tap opens the panel for this level, and the panel's play button then starts it. The
        // five frames give the level load time to begin.
        Marker(levelID).gameObject.SendMessage("OnClick");
        Panel.gameObject.SendMessage("PlayLevelButtonClicked");
        PlayerLoop.RunFrames(5);
    }

    /// <summary>The body of the one-button modal showing, which its button then closes.</summary>
    static string CloseModal(string name = "Modal_1Button")
    {
        // The assert fails the test with a clear message before GetComponent would dereference a
        // missing modal.
        GameObject modal = GameTests.Find(name);
        Assert.NotNull(modal);
        string body = modal.GetComponent<GuiModal>().Label_Body.text;
        // The body text is read before the button closes the modal.
        modal.SendMessage("Event_Button1");
        return body;
    }

    [Fact]
    public void AMarkerShowsItsLevel_ATapOpensItsInfo_PlayChargesTheEnergyAndEnters()
    {
        StartNew();
        // The camp's marker waits for Grasslands 2's win; Grasslands 3 then shows without a camp visit.
        Assert.False(Marker("Level_Home").gameObject.activeSelf);
        GameTests.OpenCamp();
        Assert.True(Marker("Level_Home").gameObject.activeSelf && Marker("Level_Grasslands_3").gameObject.activeSelf);
        WorldMapLocation marker = Marker(k_level);
        Assert.Equal("Grasslands 1", marker.TextToggler_LevelName.GetText());
        Assert.False(marker.TextToggler_InProgressIndicator.gameObject.activeSelf);

        marker.gameObject.SendMessage("OnClick");

        Assert.True(Panel.IsShowingFor(k_level));
        Assert.Equal("Grasslands 1", Panel.Label_LevelName.text);
        // The expected cost is read from the level record, so the test follows the data rather
        // than a fixed number.
        int cost = LevelDataManager.LevelData[k_level].EnergyCost;
        Assert.Equal(cost.ToString(), Panel.Label_EnergyCost.text);
        Assert.Equal(" - ", Panel.Label_BestTime.text);
        Assert.True(Panel.RewardsLockIconObj.activeSelf);
        Assert.StartsWith("0 / 3", Panel.Label_ItemsCollected.text);
        Assert.False(Panel.VictoryChestIcon.gameObject.activeSelf);
        Panel.gameObject.SendMessage("TimeDragonPowerClicked");
        Assert.Equal("No fastest time yet.", CloseModal());
        Panel.gameObject.SendMessage("RewardHealProgressClicked");
        Assert.Contains("3 more", CloseModal());
        // The camp's panel hides the energy cost and the win progress with their containers.
        Marker("Level_Home").gameObject.SendMessage("OnClick");
        Assert.False(Panel.Label_EnergyCost.gameObject.activeInHierarchy || Panel.Label_ItemsCollected.gameObject.activeInHierarchy);
        // Tapping the level's marker again restores the fields the camp's panel hid before play is
        // pressed.
        marker.gameObject.SendMessage("OnClick");

        int energy = Currencies.GetCurrencyAmount(CurrencyID.Energy);
        Panel.gameObject.SendMessage("PlayLevelButtonClicked");
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.ID == k_level);
        // The cost is charged exactly once. With a cost c, the energy e read before play becomes e
        // - c.
        Assert.Equal(energy - cost, Currencies.GetCurrencyAmount(CurrencyID.Energy));
        GameTests.Quit();
    }

    [Fact]
    public void ALevelLeftUnfinishedShowsInProgress_ItsCostRisesByEachExitUpToTheCap_TooLittleEnergyOffersARefill()
    {
        StartNew();
        TapMarkerAndPlay(k_level);
        // Leaving through the world map button exits the level without ending it, which is what
        // marks it as in progress.
        Singleton<InLevel_UIEventHandler>.Instance.Event_WorldMapButtonClicked();
        // The wait also requires the markers to be rebuilt, since Marker looks them up in
        // WorldMapLocations.
        GameTests.RunUntil(() => Game.InWorld && Singleton<WorldMapManager>.Instance.WorldMapLocations.Count > 0);

        Assert.True(Marker(k_level).TextToggler_InProgressIndicator.gameObject.activeSelf);
        Marker(k_level).gameObject.SendMessage("OnClick");
        Assert.Equal("Continue", Panel.Label_PlayButtonText.text);
        // One exit without an end adds one to the shown cost.
        Assert.Equal((LevelDataManager.LevelData[k_level].EnergyCost + 1).ToString(), Panel.Label_EnergyCost.text);

        // 1000 exits would push the cost far past the energy cap, so the panel must show the cap
        // itself.
        LevelDataManager.LevelData[k_level].TimesExitedWithoutEnd = 1000;
        Marker(k_level).gameObject.SendMessage("OnClick");
        int cap = Currencies.CurrencyCaps[CurrencyID.Energy];
        Assert.Equal(cap.ToString(), Panel.Label_EnergyCost.text);

        // Energy one below the cap is too little to pay the capped cost.
        Currencies.CurrencyAmounts[CurrencyID.Energy] = cap - 1;
        Panel.gameObject.SendMessage("PlayLevelButtonClicked");
        PlayerLoop.RunFrames(5);
        // The player stays on the map, no energy is taken, and a purchase confirmation is offered
        // instead.
        Assert.True(Game.InWorld);
        Assert.Equal(cap - 1, Currencies.GetCurrencyAmount(CurrencyID.Energy));
        Assert.NotNull(GameTests.Find("Modal_PurchaseConfirmation"));
        GameTests.Quit();
    }

    [Theory]
    [InlineData(new[] { k_level }, 0, null)]
    [InlineData(new[] { k_level, "Level_Grasslands_3", "Level_Event_1" }, 3, "Win 3 more levels to unlock your camp!")]
    [InlineData(new[] { k_level, "Level_Grasslands_3", "Level_Event_1", "Level_Home", "Level_Grasslands_1_Challenge" }, 30, "Win 1 more level to unlock your camp!")]
    [InlineData(new[] { k_level, "Level_Grasslands_2", "Level_Grasslands_3" }, 0, null)]
    public void TheCampCountdownShowsBetweenTheThirdWinAndTheCampLevel_TheGemShortcutFromThirtyStars(string[] won, int stars, string countdown)
    {
        StartNew();
        foreach (string levelID in won)
            LevelDataManager.LevelData[levelID].EverCompleted = true;
        // Stars go on one level only. Thirty is the shortcut threshold checked below, and only the
        // third row reaches it.
        LevelDataManager.LevelData[k_level].MaxStarsAchieved = stars;
        // Saving, quitting and restarting makes the map build its countdown and shortcut from the
        // saved records. The two frames let the UI settle.
        SaveLoad.SaveWorldMap();
        GameTests.Quit();
        Restart();
        PlayerLoop.RunFrames(2);

        WorldMap_UIEventHandler map = Singleton<WorldMap_UIEventHandler>.Instance;
        // This uses activeInHierarchy because the label can be hidden through a parent while
        // staying active itself.
        Assert.Equal(countdown != null, map.ToUnlockCamp.m_label.gameObject.activeInHierarchy);
        if (countdown != null)
            Assert.Equal(countdown, map.ToUnlockCamp.m_label.text);
        Assert.Equal(stars >= 30, map.PremiumShortcut.gameObject.activeSelf);
        if (stars >= 30)
        {
            GameTests.Tap(map.PremiumShortcut.gameObject, "Event_Tapped");
            Assert.True(map.PremiumMenu_Menu.activeSelf);
        }
        GameTests.Quit();
    }

    [Fact]
    public void AnOpenChallengeTakesTheMarkerWithItsTrophy_TheCampMarkerShowsItsStars()
    {
        StartNew();
        GameTests.OpenCamp();
        // Before any home stats are saved, the camp marker shows no big star.
        Assert.False(Marker("Level_Home").BigHomeStar.activeSelf);
        LevelDataManager.LevelData["Level_Home"].HomeStats = new SaveData_HomeStats { m_starsEarned = 4 };
        SaveLoad.SaveWorldMap();
        GameTests.Quit();
        // The flag is set after Quit and before Restart, so the next start reads it. The try block
        // ensures it is removed afterwards.
        Context.GetInstance().PutData("mdsettingsctx", "sttg/challengelevelsenabled", true, true);
        try
        {
            Restart();
            Assert.Equal("4", Marker("Level_Home").BigHomeStar_StarCount.text);
            WorldMapLocation marker = Marker(k_level);
            // While the challenge is unwon, the marker switches to the challenge level, shows
            // trophy 0 and hides its main icon.
            Assert.Equal("Level_Grasslands_1_Challenge", marker.ActiveLevelID);
            Assert.Equal("ChallengeTrophy_0", marker.m_challengeIconLocator.transform.GetChild(0).name);
            Assert.False(marker.MainIcon.activeSelf);

            LevelDataManager.LevelData["Level_Grasslands_1_Challenge"].EverCompleted = true;
            SaveLoad.SaveWorldMap();
            GameTests.Quit();
            Restart();
            // Once the challenge is won, the marker returns to the base level and shows the
            // completed trophy.
            Assert.Equal(k_level, Marker(k_level).ActiveLevelID);
            Assert.Equal("ChallengeTrophy_Complete", Marker(k_level).m_challengeIconLocator.transform.GetChild(0).name);

            // The challenge test mode still opens the won challenge: its panel hides the UI the
            // scene lists as transient.
            ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED = true;
            // A fresh object replaces the scene's transient list so that hiding it can be
            // observed.
            GameObject transient = new GameObject("TransientChallengeUI");
            Panel.TransientChallengeUI = new[] { transient.transform };
            Marker(k_level).gameObject.SendMessage("OnClick");
            Assert.True(Panel.ChallengeLevelContainer.gameObject.activeSelf);
            Assert.False(transient.activeSelf);
        }
        finally
        {
            // This static flag outlives the test, so it is reset here even if an assert failed.
            ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED = false;
            Context.GetInstance().RemoveData("mdsettingsctx", "sttg/challengelevelsenabled");
            GameTests.Quit();
        }
    }

    [Fact]
    public void AWonLevelShowsItsBestTimeAndItsVictoryChest_TheCampShowsItsDragonPower()
    {
        StartNew();
        GameTests.OpenCamp();
        LevelDataManager.LevelData[k_level].EverCompleted = true;
        // 75 seconds is shown as "1:15", that is one minute and 15 seconds.
        LevelDataManager.LevelData[k_level].BestTime = 75f;
        LevelDataManager.LevelData["Level_Grasslands_3"].EverCompleted = true;
        LevelDataManager.LevelData["Level_Home"].HomeStats = new SaveData_HomeStats
        {
            m_dragonPower = 1234, m_healedLand = 30, m_unhealedLand = 70,
            m_bestDragon1 = "Dragon_Grass_2_Root", m_bestDragon2 = string.Empty,
        };
        // The flag is set without a restart. The panel reads it when the marker is tapped below.
        Context.GetInstance().PutData("mdsettingsctx", "sttg/retentionchestsenabled", true, true);
        try
        {
            Marker(k_level).gameObject.SendMessage("OnClick");
            Assert.Equal("1:15", Panel.Label_BestTime.text);
            Assert.Equal("Play Again", Panel.Label_PlayButtonText.text);
            Assert.True(Panel.VictoryChestIcon.gameObject.activeSelf);
            Assert.Equal("Guaranteed", Panel.Label_Guaranteed.text);
            // The chest description starts with the chest's headline, followed by a line break.
            Assert.StartsWith(MatchObjectDefinition.Definitions["Chest_Victory_1_Root"].InfoPanelHeadlineText + "\n", Panel.VictoryChestDescription.text);
            Assert.True(Panel.EggIconObjects[1].activeSelf);
            // The second reward button shows the short description of the grass egg.
            Panel.gameObject.SendMessage("Reward2Clicked");
            Assert.Equal(MatchObjectDefinition.Definitions["Egg_Grass_1_Root"].DescriptionShort_Base, CloseModal());

            Marker("Level_Home").gameObject.SendMessage("OnClick");
            Assert.True(Panel.DragonPowerIconObj.activeSelf);
            // The camp reuses the best-time label for its dragon power. The items label shows
            // healed land over the total: 30 / (30 + 70) = "30 / 100".
            Assert.Equal("1234", Panel.Label_BestTime.text);
            Assert.Equal("30 / 100", Panel.Label_ItemsCollected.text);
            Assert.True(Panel.EggIconObjects[1].activeSelf);
            Assert.False(Panel.EggIconObjects[0].activeSelf);
            Assert.False(Panel.VictoryChestIcon.gameObject.activeSelf);
            Panel.gameObject.SendMessage("TimeDragonPowerClicked");
            // The modal formats the dragon power with a thousands separator, so 1234 appears as
            // "1,234".
            Assert.Contains("1,234", CloseModal());
        }
        finally
        {
            Context.GetInstance().RemoveData("mdsettingsctx", "sttg/retentionchestsenabled");
            GameTests.Quit();
        }
    }
}
