/*
 * Drives challenge levels, live events and daily quests through the whole game. Each test makes a
 * new install, writes a GameBackend.json with A/B flags and an optional live event, starts the
 * game, and plays through menus by sending Unity messages and running frames. Rewards are checked
 * in the bring-home save file, after whatever waits in memory has been written there. The A/B
 * flags in the shared settings context and the level records in LevelDataManager outlast a single
 * game start in the process, so Install and Dispose clear them; Dispose also unpauses the game so
 * no test inherits a pause.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrataRen.Framework.Context;
using BrataRen.MergeDragons;
using UnityEngine;
using Xunit;

/// <summary>Challenge levels, live events and daily quests, from the start.</summary>
public class EventsTests : IDisposable
{
    const string k_challenge = "Level_Grasslands_1_Challenge";
    const string k_eventLevel = "Level_Event_1";
    const string k_reward = "Dragon_Crimson_1_Root";

    /// <summary>A new install whose backend holds the A/B flags given and, if asked, a live event
    /// starting and ending that many seconds from now.</summary>
    static void Install(string abConfig, long? eventStart = null, long eventEnd = 86400)
    {
        // NewInstall returns the install's directory, and the backend file is written there before
        // Start reads it.
        string dir = GameTests.NewInstall();
        // What an earlier start in this process held would stay: a new install starts without it.
        ForgetRun();
        // The event manager's saved events are reset to those of an empty player save, and billing
        // starts unpaid until a test turns it on.
        GGEventManager.OnLoad(new SaveData_PlayerData());
        Billing.SetPaid(false);
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Event times are offsets in seconds from now: a start of -60 and an end of 86400 give an
        // event that began a minute ago and ends in a day, which the camp's timer shows as
        // 23:59:xx. CustomData is a JSON string nested inside JSON, which is why its quotes are
        // escaped; it names the event level and the currency object. Each "prefab:points" pair
        // becomes a reward tier, with thresholds from 10 to 120.
        string liveEvent = eventStart == null ? "null" : "{\"ID\":\"e1\",\"Name\":\"Harvest\",\"StartDateTimestamp\":" + (now + eventStart)
            + ",\"EndDateTimestamp\":" + (now + eventEnd) + ",\"CustomData\":\"{\\\"levelId\\\":\\\"" + k_eventLevel
            + "\\\",\\\"resourceId\\\":\\\"Coins_1_Root\\\"}\",\"RewardData\":{\"Tiers\":["
            + string.Join(",", new[] { "Egg_Grass_1_Root:10", "Chest_Basic_1_Root:25", "Treasure_Gem_2:50", "Egg_Crimson_1_Root:80", "Chest_Victory_1_Root:120" }
                .Select(t => "{\"RewardObjectID\":\"" + t.Split(':')[0] + "\",\"Tier\":" + t.Split(':')[1] + "}")) + "]}}";
        // abConfig is placed inside the braces of "config", so callers pass bare "key":value
        // pairs; an empty string gives no flags.
        File.WriteAllText(Path.Combine(dir, "GameBackend.json"), "{\"abTest\":{\"test\":\"t\",\"variant\":\"v\",\"config\":{" + abConfig + "}},\"liveEvent\":" + liveEvent + "}");
        GameTests.Start();
    }

    /// <summary>The A/B flags in the shared settings context (set once, never overwritten) and the level records.</summary>
    static void ForgetRun()
    {
        foreach (string key in new[] { "sttg/challengelevelsenabled", "sttg/questenabled" })
            Context.GetInstance().RemoveData("mdsettingsctx", key);
        LevelDataManager.LevelData.Clear();
    }

    public void Dispose()
    {
        ForgetRun();
        Game.PausedByPlayer = false;
    }

    static void Enter(string levelID, string marker = null)
    {
        if (levelID == SaveData_Monster.k_baseCampLevelID) GameTests.OpenCamp();
        // With a marker, the level is entered as a player would enter it, through the marker and
        // the info panel's play button; a challenge is reached through its base level's marker.
        // Without a marker, LoadLevel is called directly.
        if (marker != null)
        {
            GameTests.Find(marker).SendMessage("OnClick");
            Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanel.gameObject.SendMessage("PlayLevelButtonClicked");
        }
        else
            Game.Instance.LoadLevel(levelID);
        // Both the game state and the level's own state are awaited, because the level ID alone
        // can match before the level is playing.
        GameTests.RunUntil(() => Game.GameState == GameStateID.InLevel && Game.Instance.CurrentLevel != null
            && Game.Instance.CurrentLevel.ID == levelID && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
    }

    static void ToMap()
    {
        Game.Instance.Request_LoadWorldMap();
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap && Application.loadedLevelName == "Scene_WorldMap");
    }

    static InLevel_UIEventHandler UI
    {
        get { return Singleton<InLevel_UIEventHandler>.Instance; }
    }

    /// <summary>How many of the prefab wait in the bring-home file, once the rewards waiting in memory are written.</summary>
    static int BringHome(string prefabName)
    {
        SaveLoad.SaveBringHomeItems();
        // A missing file, as on a new install, counts as zero instead of failing in the reader.
        if (!ES2.Exists(SaveData_BringHome.SaveFileName))
            return 0;
        using (ES2Reader reader = ES2Reader.Create(SaveData_BringHome.SaveFileName))
            return new SaveData_BringHome(reader).m_drawnObjectsData.Count(d => d.m_prefabName == prefabName);
    }

    static void Send(Component target, string message)
    {
        // Running one frame after the message lets the handler's effects show before the caller
        // asserts.
        target.gameObject.SendMessage(message);
        PlayerLoop.RunFrame();
    }

    // Challenge levels

    static GGChallengeLevelController EnterChallenge()
    {
        Install("\"challenge_levels_enabled\":true");
        Enter(k_challenge, "Level_Grasslands_1");
        return Singleton<GGChallengeLevelController>.Instance;
    }

    [Fact]
    public void TheIntroShowsTheTargetStartLevelStartsTheClockAndMakingTheTargetWinsTheReward()
    {
        GGChallengeLevelController clock = EnterChallenge();
        Component_NGUI_ModalChallengeIntro intro = UI.Component_NGUI_ModalChallengeIntro;
        // The intro shows a 5:00 limit and a target count of x1, and the clock stays at 300
        // seconds through 60 frames until StartLevel is sent.
        Assert.Equal("5:00", intro.TimeLimit.text);
        Assert.False(UI.ChallengeVictory.gameObject.activeSelf || UI.ModalBuyTime.gameObject.activeSelf || UI.Headline_Defeat.activeSelf);
        Assert.Equal("x1", intro.ItemTargetCount.text);
        PlayerLoop.RunFrames(60);
        Assert.Equal(300f, clock.TimeLeftInSeconds);

        Send(intro, "StartLevel");
        PlayerLoop.RunFrames(65);
        // About a second has come off the clock after 65 frames, and the countdown overlay reads
        // "2!".
        Assert.InRange(clock.TimeLeftInSeconds, 298.8f, 299f);
        Assert.Equal("2!", intro.ModalCountdown.GetComponent<Component_NGUI_ModalChallengeCountdown>().CountdownText.text);

        // The board's three small chests merge into the target.
        BoardPlayTests.Drag(3, 0, 2, 0);
        GameTests.RunUntil(() => Game.Instance.CurrentLevel.State == LevelStateID.Complete);
        Assert.Equal(MatchObjectDefinition.Definitions[k_reward].Name, UI.ChallengeVictory.RewardDescription.text);
        int before = BringHome(k_reward);
        Send(UI.ChallengeVictory, "OnOKClicked");
        GameTests.RunUntil(() => Game.Instance.CurrentLevel.RewardsSavedToFile);
        Assert.Equal(before + 1, BringHome(k_reward));
        Assert.True(LevelDataManager.LevelData[k_challenge].EverCompleted);
    }

    [Fact]
    public void AtZeroTheFirstBoostIsFreeTheNextCostsGemsExitOffersMoreTimeAndRefusingLoses()
    {
        GGChallengeLevelController clock = EnterChallenge();
        Send(UI.Component_NGUI_ModalChallengeIntro, "StartLevel");
        // Setting the clock to 0.1 seconds makes it run out within the next frames; it stops at
        // exactly 0 and opens the buy-time modal with its free badge.
        clock.TimeLeftInSeconds = 0.1f;
        PlayerLoop.RunFrames(30);
        Assert.Equal(0f, clock.TimeLeftInSeconds);
        Assert.True(UI.ModalBuyTime.SpecialFreeBadge.activeSelf && UI.TimeUpBanner.activeSelf);
        Send(UI.ModalBuyTime, "Event_Confirm");
        Assert.False(UI.ModalBuyTime.gameObject.activeSelf || UI.TimeUpBanner.activeSelf);
        // The free boost adds 60 seconds, and the small range allows for the frames run since.
        Assert.InRange(clock.TimeLeftInSeconds, 59.9f, 60f);

        // Leaving asks first; more time now costs 50 gems, which a new player lacks.
        UI.LevelOptionsButtonClicked();
        Send(UI.ModalChallengeExit, "Event_GetMoreTime");
        Assert.Equal("50", UI.ModalBuyTime.GemCostLabel.text);
        // A new player has fewer than the 50 gems needed, so confirming adds no time and the modal
        // stays open.
        Send(UI.ModalBuyTime, "Event_Confirm");
        Assert.InRange(clock.TimeLeftInSeconds, 59.8f, 60f);
        Assert.True(UI.ModalBuyTime.gameObject.activeSelf);
        UI.LevelOptionsButtonClicked();
        Send(UI.ModalChallengeExit, "Event_ExitAnyway");
        // Exit Anyway does not leave the level: it opens the level options with the game paused by
        // the player, and the clock stands still while they are open.
        Assert.True(UI.Modal_LevelOptions.gameObject.activeSelf && Game.PausedByPlayer);
        float left = clock.TimeLeftInSeconds;
        PlayerLoop.RunFrames(60);
        Assert.Equal(left, clock.TimeLeftInSeconds);
        Send(UI.Modal_LevelOptions, "Event_Resume");

        // With the free boost spent, running out again leaves the level Playing, with no merges
        // taken, until cancelling the buy-time modal turns it into a defeat.
        clock.TimeLeftInSeconds = 0.1f;
        PlayerLoop.RunFrames(30);
        // Out of time, the board takes no merge.
        BoardPlayTests.Drag(3, 0, 2, 0);
        PlayerLoop.RunFrames(30);
        Assert.Equal(LevelStateID.Playing, Game.Instance.CurrentLevel.State);
        Send(UI.ModalBuyTime, "Event_Cancel");
        Assert.Equal(LevelStateID.Defeat, Game.Instance.CurrentLevel.State);
        Assert.False(UI.TimeUpBanner.activeSelf);
    }

    [Fact]
    public void DoubleRewardChargesItsGemsAndGivesTheRewardTwiceOnlyOnce()
    {
        EnterChallenge();
        // Creating the target object directly completes the challenge without any merge.
        DrawnObject.Create("Chest_Basic_2_Root");
        GameTests.RunUntil(() => Game.Instance.CurrentLevel.State == LevelStateID.Complete);
        int before = BringHome(k_reward);

        // A new player cannot pay for doubling, so the first click saves nothing extra. After 30
        // more gems, the second click pays and leaves 5 gems, and OK then saves the reward twice.
        Send(UI.ChallengeVictory, "OnDoubleRewardsClicked");
        Assert.Equal(before, BringHome(k_reward));

        Currencies.Credit(CurrencyID.Premium, 30);
        Send(UI.ChallengeVictory, "OnDoubleRewardsClicked");
        Send(UI.ChallengeVictory, "OnOKClicked");
        GameTests.RunUntil(() => Game.Instance.CurrentLevel.RewardsSavedToFile);
        Assert.Equal(5, Currencies.GetCurrencyAmount(CurrencyID.Premium));
        Assert.Equal(before + 2, BringHome(k_reward));
    }

    [Fact]
    public void AWonChallengesRewardWaitsOnTheMapsLootButton_TheCampDropsIt_AndTheNextLevelLeftKeepsItsSave()
    {
        Install("\"challenge_levels_enabled\":true");
        MatchObjectDefinition reward = MatchObjectDefinition.Definitions[k_reward];
        Enter("Level_Home");
        int dragons = DrawnObject.DrawnObjectLists[reward].Count;
        ToMap();
        Enter(k_challenge, "Level_Grasslands_1");
        DrawnObject.Create("Chest_Basic_2_Root");
        GameTests.RunUntil(() => Game.Instance.CurrentLevel.State == LevelStateID.Complete);
        Send(UI.ChallengeVictory, "OnOKClicked");
        GameTests.RunUntil(() => Game.Instance.CurrentLevel.RewardsSavedToFile);
        ToMap();
        Component_NGUI_LevelLootWorldButton loot = Singleton<WorldMap_UIEventHandler>.Instance.LevelLootWorldButton;
        Assert.True(loot.gameObject.activeSelf);
        // The map's loot button counts the one reward waiting, lists it by name when pressed, and
        // the Escape key closes that list.
        Assert.Equal("1", loot.m_labelCount.text);
        GameTests.Tap(loot.gameObject, "Event_Pressed");
        Assert.Equal(reward.Name, loot.m_transitionerForModal.GetComponentInChildren<Component_NGUI_RewardScrollItem>().m_itemName.text);
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.RunFrame();
        Assert.False(loot.m_transitionerForModal.IsShowing);

        Enter("Level_Grasslands_1");
        ToMap();
        Assert.True(Level.LevelSaveFileExists("Level_Grasslands_1"));
        Assert.Equal(1, LevelDataManager.LevelData["Level_Grasslands_1"].TimesExitedWithoutEnd);

        // Entering the camp drops the waiting reward onto the board as one more Crimson dragon,
        // empties the bring-home list, and so hides the map's loot button.
        Enter("Level_Home");
        Assert.Equal(dragons + 1, DrawnObject.DrawnObjectLists[reward].Count);
        Assert.Empty(SaveLoad.GetBringHomeItems());
        ToMap();
        Assert.False(Singleton<WorldMap_UIEventHandler>.Instance.LevelLootWorldButton.gameObject.activeSelf);
    }

    // Live events

    /// <summary>A started live event; events open to players who have won Grasslands 3.</summary>
    static GGEventManager StartWithEvent(long eventStart = -60, long eventEnd = 86400)
    {
        Install("", eventStart, eventEnd);
        LevelDataManager.LevelData["Level_Grasslands_3"].TimesWon = 1;
        return Singleton<GGEventManager>.Instance;
    }

    [Fact]
    public void LoadingBuildsTheEventItsEntryModalChargesEnergyAndTheEventLevelShowsTheTimedOffer()
    {
        GGEventManager events = StartWithEvent();
        Assert.Equal(k_eventLevel, events.GetCurrentEvent().GetLevelId());
        Assert.Equal(GGEventDefinition.EventState.Live, events.GetCurrentEvent().GetEventState());
        // The thresholds come straight from the tiers written into the backend file.
        Assert.Equal(new[] { 10, 25, 50, 80, 120 }, events.GetEventSaveDataForCurrentEvent().m_rewardProgressThresholds);

        Enter("Level_Home");
        Assert.StartsWith("23:59:", UI.EventButton.m_timeLabel.text);
        string shown = UI.EventButton.m_timeLabel.text;
        // A real second is slept because the timer follows wall-clock time, so running a frame
        // alone would not change its text.
        System.Threading.Thread.Sleep(1000);
        PlayerLoop.RunFrame();
        Assert.NotEqual(shown, UI.EventButton.m_timeLabel.text);
        Assert.True(events.HasEventStartPromoBeenShown(k_eventLevel));
        Assert.Equal("0/10", UI.LiveEventModal.m_tierPointsLabel.text);
        Assert.False(UI.EventTimedOfferButton.activeSelf);
        int energy = Currencies.GetCurrencyAmount(CurrencyID.Energy);
        Send(UI.LiveEventModal, "Event_Enter");
        GameTests.RunUntil(() => Game.Instance.CurrentLevel.ID == k_eventLevel && Game.Instance.CurrentLevel.State == LevelStateID.Playing);

        // Entering the event from its modal costs 5 energy and marks the event as started, which
        // brings up the timed offer button.
        Assert.Equal(energy - 5, Currencies.GetCurrencyAmount(CurrencyID.Energy));
        Assert.True(events.HasEventBeenStarted(k_eventLevel));
        Assert.True(UI.EventTimedOfferButton.activeSelf);
    }

    [Fact]
    public void CurrencyGrantsEachTierCrossedTheOfferAddsItsShareAndARestartKeepsIt()
    {
        GGEventManager events = StartWithEvent();
        Enter(k_eventLevel);
        int eggs = BringHome("Egg_Grass_1_Root"), chests = BringHome("Chest_Basic_1_Root");

        // A tap collects the event's currency object for the event.
        GameTests.Tap(Singleton<Board>.Instance.GetCell(0, 0).Meta.Occupant.gameObject, "OnMouseUpAsButton");
        Assert.Equal(5, events.GetCurrentEventCurrency());
        // Receiving 25 more makes 30 in all, which crosses the 10 and 25 tiers, so their egg and
        // basic chest are saved for the trip home. The bar then shows 30 − 25 = 5 of the 50 − 25 =
        // 25 points to the next tier, "5/25", with 2 tiers reached.
        List<MatchObjectDefinition> rewards = events.RecieveEventCurrency(25);
        Assert.Equal(new[] { "Egg_Grass_1_Root", "Chest_Basic_1_Root" }, rewards.Select(d => d.PrefabName));
        Assert.Equal("5/25", UI.EventProgressBar.m_tierPointsLabel.text);
        Assert.Equal("2", UI.EventProgressBar.m_tiersReachedLabel.text);
        Assert.Equal(eggs + 1, BringHome("Egg_Grass_1_Root"));
        Assert.Equal(chests + 1, BringHome("Chest_Basic_1_Root"));

        // The offer bought: its gems, its currency (up to the last tier) and two gem objects.
        int gems = BringHome("Treasure_Gem_1");
        Billing.SetPaid(true);
        UI.OpenEventTimedOffer();
        Send(UI.EventTimedOfferModal, "Event_Buy");
        // The purchase takes the currency past the 120 tier, so that last tier's Victory chest is
        // granted along with the offer's own items, and the offer button goes away.
        Assert.Equal(1100, Currencies.GetCurrencyAmount(CurrencyID.Premium));
        Assert.Equal(3030, events.GetCurrentEventCurrency());
        Assert.Equal(gems + 2, BringHome("Treasure_Gem_1"));
        Assert.Equal(1, BringHome("Chest_Victory_1_Root"));
        Assert.False(UI.EventTimedOfferButton.activeSelf);

        // At the last tier more currency is not taken.
        Assert.Empty(events.RecieveEventCurrency(5));
        Assert.Equal(3030, events.GetCurrentEventCurrency());

        // A new process: what was held in memory is gone.
        GameTests.Quit();
        // Replacing the in-memory event data with an empty save before Start means the progress
        // asserted next can only come from what was written to disk.
        GGEventManager.OnLoad(new SaveData_PlayerData());
        GameTests.Start();
        SaveData_Event saved = Singleton<GGEventManager>.Instance.GetEventSaveDataForCurrentEvent();
        Assert.Equal(3030, saved.m_eventProgress);
        Assert.True(saved.m_hasUserStartedEvent);
    }

    [Fact]
    public void BeforeTheStartTheTeaserShowsOnceAndTheEventButtonShowsItAgain()
    {
        // A start 3600 seconds ahead shows the teaser with an hour to go, as 00:59:xx.
        GGEventManager events = StartWithEvent(3600);
        Enter("Level_Home");
        Modal_EventEntry teaser = UI.EventTeaserDialog;
        Assert.True(teaser.m_transitioner.IsShowing);
        Assert.StartsWith("00:59:", teaser.timeLabel.text);
        Send(teaser, "OnAffirmativeButtonClick");
        Assert.False(teaser.m_transitioner.IsShowing);

        ToMap();
        Enter("Level_Home");
        Assert.False(UI.EventTeaserDialog.m_transitioner.IsShowing);
        Send(UI, "EventButtonClicked");
        Assert.True(UI.EventTeaserDialog.m_transitioner.IsShowing);
    }

    [Fact]
    public void AnEventOverPastThreeTiersShowsItsOverAndDoubleItemsPopupsOnceAndAnyOtherNone()
    {
        // The event ran from two hours ago until a minute ago, and its progress of 80 reaches the
        // 80 tier.
        GGEventManager events = StartWithEvent(-7200, -60);
        events.GetEventSaveDataForCurrentEvent().m_eventProgress = 80;
        var older = new SaveData_PlayerData();
        GGEventManager.OnSave(older);
        older.eventsData.Add(new SaveData_Event { m_eventId = "Level_Old", m_eventProgress = 50, m_rewardIds = new string[5], m_rewardProgressThresholds = new[] { 10, 25, 50, 80, 120 } });

        Enter("Level_Home");
        Assert.True(UI.LiveEventModal_EventOver.transitioner.IsShowing);
        Assert.Equal("80", UI.LiveEventModal_EventOver.m_tierPointsLabel.text);
        Assert.Equal("80", UI.LiveEventModal_DoubleItems.m_tierPointsLabel.text);
        Send(UI.LiveEventModal_EventOver, "Event_Close");
        Send(UI.LiveEventModal_DoubleItems, "Event_Close");

        // One popup a check: the older event, three tiers only, is marked seen on the next ones.
        ToMap();
        Enter("Level_Home");
        Assert.False(UI.LiveEventModal_EventOver.transitioner.IsShowing);
        Assert.False(UI.LiveEventModal_DoubleItems.transitioner.IsShowing);
        SaveData_Event old = GGEventManager.GetEventSaveDataById("Level_Old");
        Assert.True(old.m_hasUserSeenEventOverPopup && old.m_hasUserSeenDoubleOffer);
    }

    [Fact]
    public void TheMapsEventButtonOpensTheLiveEventWhoseEnterTakesThePlayerIn()
    {
        StartWithEvent();
        ToMap();
        WorldMap_UIEventHandler map = Singleton<WorldMap_UIEventHandler>.Instance;
        Assert.True(map.EventButton.gameObject.activeSelf);
        GameTests.Tap(map.EventButton.gameObject, "EventButtonClicked");
        Assert.True(map.LiveEventModal.gameObject.activeSelf);
        Assert.Equal("0/10", map.LiveEventModal.m_tierPointsLabel.text);
        Send(map.LiveEventModal, "Event_Enter");
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.ID == k_eventLevel);
    }

    [Fact]
    public void TheGachaSpinsFreeWhenDueElseForEventCurrency_TheWheelsStopOnThePrizeWhichIsGiven()
    {
        GGEventManager events = StartWithEvent();
        Enter(k_eventLevel);
        string[] prizes = events.GetCurrentEvent().GetRewardsIds();
        // This sums the bring-home counts of every prize prefab, so any prize won raises the total
        // by one.
        Func<int> prizesWon = () => prizes.Sum(BringHome);
        Send(UI, "OpenGacha");
        Component_NGUI_Gacha gacha = UI.GachaShop;
        // The first spin is free, shown as "0"; after it, a spin costs 100 event currency.
        Assert.Equal("0", gacha.m_spinCostLabel.text);
        int won = prizesWon();

        // The free spin: every wheel turns, the prize's alone stops on its glowing face.
        Send(gacha, "Event_Spin");
        Component_NGUI_LiveEvent_RewardDisc_Slot[] wheels = gacha.GetComponentsInChildren<Component_NGUI_LiveEvent_RewardDisc_Slot>();
        Assert.Equal(prizes.Length, wheels.Length);
        PlayerLoop.RunFrames(2);
        Assert.All(wheels, w => Assert.True(w.BlurredNumbers.gameObject.activeSelf));
        GameTests.RunUntil(() => prizesWon() > won, 300);
        Component_NGUI_LiveEvent_RewardDisc_Slot prize = wheels.Single(w => w.FrameGlow.activeSelf);
        Assert.Equal(won + 1, prizesWon());
        Assert.Equal(0, events.GetCurrentEventCurrency());
        Assert.Equal("100", gacha.m_spinCostLabel.text);

        // Not free again yet, and too little currency: nothing turns.
        Send(gacha, "Event_Spin");
        PlayerLoop.RunFrames(2);
        // Two frames on, the prize's wheel still shows no blur, so no spin began.
        Assert.False(prize.BlurredNumbers.gameObject.activeSelf);

        // 130 currency pays for one spin at 100 and leaves 30.
        events.RecieveEventCurrency(130);
        won = prizesWon();
        Send(gacha, "Event_Spin");
        Assert.Equal(30, events.GetCurrentEventCurrency());
        GameTests.RunUntil(() => prizesWon() > won, 300);
    }

    [Fact]
    public void ARewardDiscCallsBackAndTheSlotWheelSpinsToItsNumberThenCallsBack()
    {
        GameTests.NewInstall();
        PlayerLoop.Reset();
        // The slot is built on a bare GameObject, apart from the gacha, and one frame runs before
        // it is used.
        var slot = new GameObject("Slot").AddComponent<Component_NGUI_LiveEvent_RewardDisc_Slot>();
        PlayerLoop.RunFrame();
        Component_NGUI_LiveEvent_RewardDisc clicked = null;
        slot.clickCallback = disc => clicked = disc;
        slot.gameObject.SendMessage("OnClick");
        Assert.Same(slot, clicked);

        foreach (int number in new[] { 0, 7 })
        {
            bool done = false;
            // The callback fires once the spin stops, so frames run until it sets done, for up to
            // 200 frames; only the spin to 0 leaves the frame glow on.
            slot.SpinTheWheel(number, () => done = true, 1);
            PlayerLoop.RunFrames(3);
            Assert.True(slot.BlurredNumbers.gameObject.activeSelf);
            GameTests.RunUntil(() => done, 200);
            Assert.Equal(number == 0 ? 5f : 5.5f, slot.UnblurredImage.uvRect.y, 3);
            Assert.True(slot.UnblurredImage.gameObject.activeSelf);
            Assert.Equal(number == 0, slot.FrameGlow.activeSelf);
        }
    }

    // Daily quests

    static DailyQuestManager Quests
    {
        get { return Game.Instance.DailyQuestManager; }
    }

    /// <summary>The second camp entry brings the ship and a quest.</summary>
    static DrawnObject ShipOnSecondCampEntry()
    {
        Install("\"dq_enabled\":true");
        Enter("Level_Home");
        // Quests are not enabled on the first camp entry even with the flag on, which is why the
        // helper enters the camp a second time.
        Assert.False(Quests.IsEnabled());
        ToMap();
        Enter("Level_Home");
        PlayerLoop.RunFrames(2);
        return Quests.GetShip();
    }

    static void MakeRequested(int count)
    {
        for (int i = 0; i < count; i++)
            DrawnObject.CreateInFreeCell(Quests.GetRequestItemPrefab());
    }

    [Fact]
    public void TheShipBringsAQuestItsModalTakesTheCampsItemsAndTheRewardIsARucksack()
    {
        DrawnObject ship = ShipOnSecondCampEntry();
        Assert.True(Quests.HasQuest());
        Assert.Contains(Quests.quest.activeQuestInfo.questId, new[] { "quest_flowers", "quest_eggs" });
        Assert.True(ship.GetComponent<Component_DailyQuest_Ship>().kala.activeSelf);
        // The ship grows in as its own board object, which no other object in it stands for.
        Assert.Same(ship, ship.GetComponent<Component_DailyQuest_Ship>().drawnObject);
        // The camp starts without what is requested.
        var held = MatchObjectDefinition.Definitions[Quests.GetRequestItemPrefab().name];
        if (DrawnObject.DrawnObjectLists.ContainsKey(held))
            DrawnObject.DrawnObjectLists[held].ToList().ForEach(d => d.DestroyDrawnObject());

        // A finger's tap a little off the ship's middle.
        Vector3 finger = CameraManager.Camera.WorldToScreenPoint(ship.transform.position) + new Vector3(15f, -30f, 0f);
        BoardPlayTests.Drag(ship, finger, finger);
        Modal_DailyQuest modal = UI.DailyQuestModal;
        Assert.True(modal.transition.IsShowing);
        Assert.Equal(Quests.GetRequestedItemName(), modal.requestedItemNameLabel.text);
        Assert.Equal("(Level " + Quests.GetRequestedItemLevel() + ")", modal.requestedItemLevelLabel.text);
        Assert.DoesNotContain("Daily_Quest_Giver_Intro", modal.questTextLabel.text);
        // With none of the requested item on the board, the Give Now button is hidden.
        Assert.False(modal.giveNowButton.gameObject.activeSelf);

        int requested = Quests.GetRequestItemCount();
        MakeRequested(1);
        PlayerLoop.RunFrames(2);
        var progress = UnityEngine.Object.FindObjectOfType<Component_NGUI_DailyQuest_Progress>();
        Assert.Equal("1", progress.pipCount.text);
        Send(modal, "OnGiveNow");
        GameTests.RunUntil(() => Quests.GetCollectedItemCount() == 1);
        Assert.False(modal.gameObject.activeSelf);
        PlayerLoop.RunFrame();
        Assert.Equal("1/" + requested, progress.progressLabel.text);

        // One item was already given; this makes the full requested count again, and completing
        // the quest takes requested − 1 of them, so exactly one stays on the board.
        MakeRequested(requested);
        progress.gameObject.SendMessage("OnClickGiveNow");
        GameTests.RunUntil(() => Quests.IsCompleted());
        Assert.Single(DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions[Quests.GetRequestItemPrefab().name]]);
        PlayerLoop.RunFrame();
        Assert.Equal(I2.Loc.ScriptLocalization.Script.Daily_Quest_Complete, progress.progressLabel.text);

        // A bonus chance of 0 rules out the bonus rucksack, so collecting gives one rucksack
        // holding the reward's item count.
        Quests.quest.activeQuestInfo.bonusChance = 0;
        int rewardCount = Quests.GetRewardItemCount();
        Send(modal, "OnCollectReward");
        DrawnObject rucksack = DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions["QuestGiver_Rucksack"]].Single();
        Assert.Equal(rewardCount, rucksack.CustomLootBundle.Count);
        Assert.False(Quests.HasQuest());
        PlayerLoop.RunFrames(2);
        Assert.False(ship.GetComponent<Component_DailyQuest_Ship>().kala.activeSelf);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Component_NGUI_DailyQuest_Progress>());
    }

    [Fact]
    public void TheQuestFollowsLevelsWonNeverRepeatsComesAfterSevenTheNextDayAndIsSaved()
    {
        ShipOnSecondCampEntry();
        LevelDataManager.LevelData["Level_Grasslands_1"].EverCompleted = true;
        string previous = Quests.quest.activeQuestInfo.questId;
        var picked = new HashSet<string>();
        for (int i = 0; i < 20; i++)
        {
            // Each draw is expected to differ from the quest just active, so over 20 draws the two
            // quests that the won levels allow take turns.
            string id = Quests.ChooseNewQuest().questId;
            Assert.NotEqual(previous, id);
            picked.Add(previous = id);
        }
        Assert.Equal(new[] { "quest_eggs", "quest_flowers" }, picked.OrderBy(id => id));

        // Chosen at 06:00 yesterday, the next comes at 07:00 today.
        Quests.quest.lastRefreshTime = DateTime.Today.AddDays(-1).AddHours(6);
        ToMap();
        Enter("Level_Home");
        // The expectation depends on the hour the test runs: before 07:00 today's refresh is not
        // yet due, so the quest stays the same.
        Assert.Equal(DateTime.Now.Hour >= 7, Quests.quest.activeQuestInfo.questId != previous);
        // A refresh two days back is due at any hour, so the quest must change.
        Quests.quest.lastRefreshTime = DateTime.Now.AddDays(-2);
        previous = Quests.quest.activeQuestInfo.questId;
        ToMap();
        Enter("Level_Home");
        Assert.NotEqual(previous, Quests.quest.activeQuestInfo.questId);
        previous = Quests.quest.activeQuestInfo.questId;

        GameTests.Quit();
        GameTests.Start();
        Assert.Equal(previous, Quests.quest.activeQuestInfo.questId);
        // Four camp entries: two in the helper and two here; the count survives the restart.
        Assert.Equal(4, Quests.quest.numOfTimesPlayerEnteredCamp);
    }

    [Fact]
    public void TheBonusRucksackComesOnItsRollAndAGoneShipTakesItsPopupWithIt()
    {
        DrawnObject ship = ShipOnSecondCampEntry();
        DailyQuestActiveInfo info = Quests.quest.activeQuestInfo;
        // Marking every requested item collected and setting the bonus chance to 100 makes
        // collecting add the bonus rucksack beside the normal one.
        info.collectedItemCount = info.requestedItemCount;
        info.bonusChance = 100;
        Send(UI.DailyQuestModal, "OnCollectReward");
        DrawnObject bonus = DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions["QuestGiver_Rucksack_Bonus"]].Single();
        Assert.Equal(info.bonusItemCount, bonus.CustomLootBundle.Count);
        Assert.Equal(info.bonusItemId, bonus.CustomLootBundle.Items[0].m_prefabName);

        Quests.ChooseNewQuest();
        PlayerLoop.RunFrames(2);
        // The popup is found even while inactive because of the true argument; Assert.True(popup
        // == null) uses Unity's equality, which treats a destroyed object as null, where
        // Assert.Null would not.
        GameObject popup = Board.InWorldUIRoot.GetComponentInChildren<Component_NGUI_DailyQuest_Progress>(true).gameObject;
        ship.DestroyDrawnObject();
        PlayerLoop.RunFrames(2);
        Assert.True(popup == null);
    }
}
