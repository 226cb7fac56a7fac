/*
 * Plays through the in-level shops of a freshly installed game: the chest and egg shop, the build
 * menu, the gem store, the paid offers and the ad button. Each test calls StartIn, which clears
 * the static menu, cost and daily-pass state a new process would not hold, writes an optional A/B
 * answer, starts the game and enters a level or the camp until it is playing. The game is then
 * driven by sending UI messages to named objects, the results are read from currencies, the board
 * and the modals, and Billing's paid switch is used to make store purchases fail or succeed.
 */
using System.Linq;
using BrataRen.Framework.Context;
using BrataRen.MergeDragons;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>The in-level shops: chest and egg shop, build menu, gem store and offers, the ad button.</summary>
public class ShopTests
{
    static InLevel_UIEventHandler UI { get { return InLevel_UIEventHandler.Instance; } }

    /// <summary>A new install, whose A/B answer holds the flags given, started in a level or camp. The statics a new
    /// process would not hold are cleared.</summary>
    static void StartIn(string levelID, string abConfig = null)
    {
        PermaCostIncManager.PermaIncrements.Clear();
        DailyPass.Instance = null;
        Component_NGUI_ShopMenu.SceneChangeCleanup();
        Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag.Clear();
        Component_NGUI_BuildMenu.SceneChangeCleanup();
        Component_NGUI_BuildMenu.MenuItemDefinitions.Clear();
        string dir = GameTests.NewInstall();
        // The given flags become the "config" object of one A/B test in GameBackend.json. For
        // example, "\"pl_enabled\":true" yields {"abTest":{...,"config":{"pl_enabled":true}}}.
        if (abConfig != null)
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "GameBackend.json"), "{\"abTest\":{\"test\":\"t\",\"variant\":\"v\",\"config\":{" + abConfig + "}}}");
        GameTests.Start();
        Enter(levelID);
    }

    static void Enter(string levelID)
    {
        // The camp level is reached only after the camp is opened, so OpenCamp comes before
        // LoadLevel. The wait requires the right level ID in Playing state, and the extra frame
        // lets the level's UI settle before any taps.
        if (levelID == SaveData_Monster.k_baseCampLevelID) GameTests.OpenCamp();
        Game.Instance.LoadLevel(levelID);
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.ID == levelID && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
        PlayerLoop.RunFrame();
    }

    /// <summary>The offers' A/B flags, kept by the shared settings context until removed.</summary>
    static void ForgetOfferFlags()
    {
        // These keys stay in the shared context across tests, so offers switched on by one test
        // would otherwise show up in later ones.
        foreach (string key in new[] { "sttg/premiumlandenabled", "sttg/premiumland2state", "sttg/timedchestbundlesenabled", "sttg/starterpackenabled" })
            Context.GetInstance().RemoveData("mdsettingsctx", key);
    }

    static string Modal(string name)
    {
        GuiModal modal = GameTests.Find(name).GetComponent<GuiModal>();
        // Joins the header and body as "header | body" so a test can check the whole modal in one
        // comparison, as with k_purchaseFailed.
        return modal.Label_Header.text + " | " + modal.Label_Body.text;
    }

    static int Amount(CurrencyID currency)
    {
        return Currencies.GetCurrencyAmount(currency);
    }

    static DrawnObject[] OnBoard(string prefabName)
    {
        // DrawnObjectLists is keyed by definition, so this gathers every live object whose
        // definition has the prefab name, across all keys. An empty array means none are on the
        // board.
        return DrawnObject.DrawnObjectLists.Where(kv => kv.Key.PrefabName == prefabName).SelectMany(kv => kv.Value).ToArray();
    }

    static ShopMenu_ItemDefinition ShopItem(string saveID)
    {
        // First throws when no shop row has the save ID, which fails the test there rather than
        // giving a null definition.
        return Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag.Values.SelectMany(l => l).First(d => d.SaveID == saveID);
    }

    const string k_purchaseFailed = "Purchase Failed | The purchase did not go through.";

    /// <summary>
    /// Coins trace: the chest costs 100 and nothing is held. 100 is credited and an egg from the
    /// egg shop costs 50, which leaves 50, so the chest is still out of reach. Another 50 brings
    /// the total to 100 and the chest is bought, leaving 0 coins and a next price of 125.
    /// </summary>
    [Fact]
    public void ChestShopRowBuysTheChestIntoAFreeCellAndRaisesItsNextPrice()
    {
        StartIn("Level_Grasslands_1");

        Tap("ShopButton", "ShopMenuButtonPressed", "ChestShop");
        Assert.True(UI.ShopMenu_Container.gameObject.activeSelf);
        var rows = Component_NGUI_ShopMenu.NGUI_ChestButton_ShopItems;
        Assert.Equal(new[] { "Small Chest", "Victory Chest" }, rows.Select(r => r.m_itemName.text));
        Assert.Equal("100", rows[0].m_cost.text);
        // Unaffordable, the row's button is disabled and takes no tap.
        Tap(rows[0].gameObject, "Event_Pressed");
        Assert.Empty(OnBoard("Chest_Basic_1_Root"));

        // An egg bought in the egg shop beside it leaves too few coins: the chest row is brought up to date.
        Currencies.Credit(CurrencyID.Coins, 100);
        Tap("ShopButton", "ShopMenuButtonPressed", "ChestShop");
        Tap("EggShopButton", "ShopMenuButtonPressed", "EggShop");
        Tap(Component_NGUI_ShopMenu.NGUI_EggButton_ShopItems[0].gameObject, "Event_Pressed");
        // The chest row was built before the egg was bought. This press shows the row was
        // re-checked against the 50 coins left and refused.
        Tap(rows[0].gameObject, "Event_Pressed");
        Assert.Empty(OnBoard("Chest_Basic_1_Root"));

        Currencies.Credit(CurrencyID.Coins, 50);
        Tap("ShopButton", "ShopMenuButtonPressed", "ChestShop");
        Tap(rows[0].gameObject, "Event_Pressed");
        // The bought chest is placed over later frames, so 60 frames run before it is looked for
        // in its cell.
        PlayerLoop.RunFrames(60);
        DrawnObject chest = OnBoard("Chest_Basic_1_Root").Single();
        Assert.Same(chest, chest.m_metaCell.Occupant);
        Assert.Equal(0, Amount(CurrencyID.Coins));
        Assert.Equal("125", rows[0].m_cost.text);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ShopPricesAndPips_FollowTheCurrencies_AShortfallOfGemsOpensTheGemStore()
    {
        StartIn("Level_Grasslands_1");
        Assert.False(UI.ShopButton_Pip.activeSelf);
        Assert.False(UI.ShopButton_PremiumPip.activeSelf);
        Currencies.Credit(CurrencyID.Premium, 20);
        PlayerLoop.RunFrame();
        // The pips count affordable shop items. With 20 gems the premium pip shows 1, and once 100
        // coins make an item affordable the coin pip shows 1 and the premium pip hides.
        Assert.Equal("1", UI.ShopButton_PremiumPipCount.text);
        Assert.True(UI.ShopButton_PremiumPip.activeSelf);
        Currencies.Credit(CurrencyID.Coins, 100);
        PlayerLoop.RunFrame();
        Assert.Equal("1", UI.ShopButton_PipCount.text);
        Assert.True(UI.ShopButton_Pip.activeSelf);
        Assert.False(UI.ShopButton_PremiumPip.activeSelf);

        // Each egg on the board adds the increment times 3^(level-1); perma increments stop at the cap.
        ShopMenu_ItemDefinition egg = ShopItem("shop_egg_grass");
        Assert.Equal(50, egg.GetCurrentCost());
        DrawnObject.Create("Egg_Grass_1_Root");
        DrawnObject.Create("Egg_Grass_2_Root");
        // Worked example: the egg's base is 50 and the increment 10. A level-1 egg adds 10 × 3^0 =
        // 10 and a level-2 egg adds 10 × 3^1 = 30, giving 90.
        Assert.Equal(50 + 10 * (1 + 3), egg.GetCurrentCost());
        PermaCostIncManager.ItemPurchasedWithIncrementTag("chest_basic", 175);
        // The basic chest's base price is 100. An increment of 175 gives 275, but adding 100 more
        // gives 300, not 375, so the total increment is held at 200.
        Assert.Equal(275, ShopItem("shop_chest_basic").GetCurrentCost());
        PermaCostIncManager.ItemPurchasedWithIncrementTag("chest_basic", 100);
        Assert.Equal(300, ShopItem("shop_chest_basic").GetCurrentCost());

        Currencies.Charge(CurrencyID.Premium, 20);
        Tap("ShopButton", "ShopMenuButtonPressed", "ChestShop");
        var rows = Component_NGUI_ShopMenu.NGUI_ChestButton_ShopItems;
        // The coins are 100 against a chest price of 300 after the increments above, so the row is
        // disabled and its cost text takes the unaffordable colour.
        Assert.False(rows[0].m_button.isEnabled);
        Assert.Equal(Currencies.Color_CurrencyTextUnaffordable, rows[0].m_cost.color);
        // Gems are back to 0, so pressing the gem-priced row closes the shop, opens the gem store
        // and creates no chest.
        rows[1].SendMessage("Event_Pressed");
        Assert.False(UI.ShopMenu_Container.gameObject.activeSelf);
        Assert.True(UI.PremiumMenu_Menu.activeSelf);
        Assert.Empty(OnBoard("Chest_Victory_1_Root"));
    }

    [Fact]
    public void StarUnlocks_ATapOnAReadyRowUnlocksItWithoutCharging()
    {
        StartIn("Level_Home");
        // Marking the level-2 grass egg discovered and giving 5 stars makes the Crimson row ready
        // to unlock. The discovery state lives in a static definition table, so it is set back at
        // the end of the test.
        MatchObjectDefinition.Definitions["Egg_Grass_2_Root"].m_discoveryState = DiscoveryItemStateID.Discovered;
        LevelDataManager.TotalLevelStarsEarned = 5;
        Currencies.Credit(CurrencyID.Coins, 500);

        Tap("EggShopButton", "ShopMenuButtonPressed", "EggShop");
        var crimson = Component_NGUI_ShopMenu.NGUI_EggButton_ShopItems.Single(r => r.m_itemName.text == "Crimson Dragon Egg");
        Assert.True(crimson.obj_tapToUnlock.activeSelf);
        // The first press only unlocks: the tap-to-unlock prompt and the star count hide, and the
        // 500 coins are still there when checked later.
        crimson.SendMessage("Event_Pressed");
        Assert.True(ShopItem("shop_egg_crimson").Unlocked);
        Assert.False(crimson.obj_tapToUnlock.activeSelf);
        Assert.False(crimson.m_unlockText.gameObject.activeInHierarchy || crimson.m_unlockStarCount.gameObject.activeInHierarchy);

        Tap("BuildButton", "BuildMenuButtonPressed");
        var storage = Component_NGUI_BuildMenu.NGUI_MenuItems.Single(r => r.m_buildingName.text == "Coin Storage");
        // Same for the build menu. The press unlocks Coin Storage without placing a build site or
        // spending coins.
        storage.SendMessage("Event_Pressed");
        Assert.True(storage.m_container_unlockedItems.activeSelf);
        Assert.False(storage.m_unlockText.gameObject.activeInHierarchy || storage.m_unlockStarCount.gameObject.activeInHierarchy);
        Assert.Empty(OnBoard("BuildSite_Storage_Root"));
        Assert.Equal(500, Amount(CurrencyID.Coins));
        MatchObjectDefinition.Definitions["Egg_Grass_2_Root"].m_discoveryState = DiscoveryItemStateID.Undiscovered;
    }

    [Fact]
    public void BuildMenuRowPlacesAChargedBuildSite_NoBuildersHasItsDialog()
    {
        StartIn("Level_Home");
        Assert.False(UI.BuildButton_Pip.activeSelf);
        // 100 stone makes one building affordable, so the build pip reads 1. After the placement
        // below uses all the stone, the pip and its count both hide.
        Currencies.Credit(CurrencyID.Stone, 100);
        PlayerLoop.RunFrame();
        Assert.Equal("1", UI.BuildButton_PipCount.text);

        Tap("BuildButton", "BuildMenuButtonPressed");
        var rows = Component_NGUI_BuildMenu.NGUI_MenuItems;
        Assert.Equal(new[] { "Dragon Home", "Fruit Tree", "Coin Storage" }, rows.Select(r => r.m_buildingName.text));
        rows[0].SendMessage("Event_Pressed");
        DrawnObject site = OnBoard("BuildSite_Dragon_Home_Root").Single();
        // The build site is a separate object whose Component_Constructible names the building it
        // becomes. It takes a board cell, and its price is the full 100 stone.
        Assert.Equal("Dragon_Home_1_Root", site.GetComponent<Component_Constructible>().m_itemPrefabName);
        Assert.Same(site, site.m_metaCell.Occupant);
        Assert.Equal(0, Amount(CurrencyID.Stone));
        PlayerLoop.RunFrame();
        Assert.False(UI.BuildButton_Pip.activeSelf || UI.BuildButton_PipCount.gameObject.activeInHierarchy);

        // ShowNoBuilders is sent to the build button directly to check the dialog's text without
        // setting up busy dragons.
        Tap("BuildButton", "ShowNoBuilders");
        Assert.Equal("No Builders | All your dragons are busy. Wait for one to be free.", Modal("Modal_1Button"));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void BuildMenu_AFullBoardHasNoSpace_NothingCharged()
    {
        StartIn("Level_Home");
        // CreateInFreeCell returns null once no cell is free, so the loop stops with every cell
        // taken by stone.
        while (DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab("Stone_1_Root")) != null) { }
        Currencies.Credit(CurrencyID.Stone, 100);

        Tap("BuildButton", "BuildMenuButtonPressed");
        Component_NGUI_BuildMenu.NGUI_MenuItems[0].SendMessage("Event_Pressed");
        // Without space the menu closes with a notice, the 100 stone is kept, and no site is
        // created.
        Assert.Equal("Not Enough Space | There is no free space for that.", Modal("Modal_1Button"));
        Assert.False(UI.BuildMenu_Container.gameObject.activeSelf);
        Assert.Equal(100, Amount(CurrencyID.Stone));
        Assert.Empty(OnBoard("BuildSite_Dragon_Home_Root"));
    }

    [Fact]
    public void GemStoreRowAsksBilling_UnpaidShowsTheFailure_PaidCreditsTheGems()
    {
        StartIn("Level_Grasslands_1");
        Tap("Bar_Premium", "Event_Tapped");
        Assert.True(UI.PremiumMenu_Menu.activeSelf);
        var rows = Component_NGUI_PremiumCurrencyMenu.NGUI_MenuItems;
        Assert.Equal(new[] { "Handful of Gems", "Chest of Gems", "Welcome Gems", "Daily Pass" }, rows.Select(r => r.m_productName.text));
        Assert.Equal("Best Value", rows[1].m_sizzleLabel.text);

        // The paid switch is off, so Billing fails. The store closes, the failure modal shows, and
        // no gems are credited.
        rows[0].SendMessage("Event_Pressed");
        Assert.False(UI.PremiumMenu_Menu.activeSelf);
        Assert.Equal(k_purchaseFailed, Modal("Modal_1Button"));
        Assert.Equal(0, Amount(CurrencyID.Premium));
        Tap("Modal_1Button", "Event_Button1");

        Billing.SetPaid(true);
        // The purchase count is read before buying so the analytics line can be checked against
        // count + 1 whatever earlier tests left behind.
        int purchases = InnerMetrics.NumPurchasesMade;
        var console = new System.IO.StringWriter();
        System.IO.TextWriter original = System.Console.Out;
        System.Console.SetOut(console);
        try
        {
            Tap("Bar_Premium", "Event_Tapped");
            rows[2].SendMessage("Event_Pressed");
        }
        finally
        {
            // Restored before the assertions, so a failing assertion cannot leave the console
            // redirected or later purchases paid.
            System.Console.SetOut(original);
            Billing.SetPaid(false);
        }
        // Welcome Gems (rows[2]) credits 400. Once bought, reopening the store shows that row as
        // sold out and disabled.
        Assert.Equal(400, Amount(CurrencyID.Premium));
        Assert.Contains("[UnityAnalytics] Num_Purchases {\"purchase_number\":" + (purchases + 1) + ",\"gems_bought\":400}", console.ToString());
        Tap("Bar_Premium", "Event_Tapped");
        Assert.True(rows[2].m_soldOut.activeSelf);
        Assert.False(rows[2].m_button.isEnabled);
    }

    [Fact]
    public void GemStoreRows_LeaveOutABoughtLimitedPackAndTheSubscriptionWhileADailyPassRuns()
    {
        StartIn("Level_Grasslands_1");
        // Recording gems_once as bought and starting a daily pass leaves only the two unlimited
        // packs in the store.
        ShopSaveManager.HardCoinPurchased(PremiumCurrencyPackDefinition.DefinitionMap["gems_once"]);
        DailyPass.Begin(PremiumCurrencyPackDefinition.DefinitionMap["daily_pass"]);

        Tap("Bar_Premium", "Event_Tapped");
        Assert.Equal(new[] { "Handful of Gems", "Chest of Gems" }, Component_NGUI_PremiumCurrencyMenu.NGUI_MenuItems.Select(r => r.m_productName.text));
        // Cleared so the running pass does not leak into later tests.
        DailyPass.Instance = null;
    }

    [Fact]
    public void EnergyRefill_ChargesTwoGemsAMissingEnergy_TooFewGemsOpenTheGemStore()
    {
        StartIn("Level_Grasslands_1");
        const int missing = 5;
        // Energy ends 5 short of its cap. For example, with 100 held and a cap of 100, the charge
        // is 100 − 100 + 5 = 5, leaving 95.
        Currencies.Charge(CurrencyID.Energy, Amount(CurrencyID.Energy) - Currencies.CurrencyCaps[CurrencyID.Energy] + missing);

        Tap("Bar_Energy", "Event_RefillEnergyTapped");
        // With no gems the confirmation leads to the gem store instead of a refill.
        Tap("Modal_PurchaseConfirmation", "Event_Button1");
        Assert.True(UI.PremiumMenu_Menu.activeSelf);

        // The refill costs 2 gems per missing point, 2 × 5 = 10. Crediting 11 leaves exactly 1
        // afterwards, which pins the price.
        Currencies.Credit(CurrencyID.Premium, 2 * missing + 1);
        Tap("Bar_Energy", "Event_RefillEnergyTapped");
        Tap("Modal_PurchaseConfirmation", "Event_Button1");
        Assert.Equal(Currencies.CurrencyCaps[CurrencyID.Energy], Amount(CurrencyID.Energy));
        Assert.Equal(1, Amount(CurrencyID.Premium));
    }

    [Fact]
    public void InTheCampTheTimedBundleIsOffered_UnpaidBuysGiveNothing_PaidTheLandOpensAndTheBundlesItemsArrive()
    {
        ForgetOfferFlags();
        try
        {
            // The A/B answer turns on the premium land and the timed chest bundles. The flags live
            // in the shared context, so ForgetOfferFlags runs both before and after the test.
            StartIn("Level_Home", "\"pl_enabled\":true,\"timed_bundle_chests_enabled\":true");
            var bundle = UI.ModalTimedBundle;
            Assert.True(bundle.transitioner.IsShowing);
            Assert.Equal(MatchObjectDefinition.Definitions["Chest_Victory_2_Root"].Name + " x2", bundle.names[0].text);
            Assert.Equal("$3.99", bundle.buttonLabel.text);
            GGServices.GetTimerManager().StartTimer("timed_bundle_chest_1", 30);
            PlayerLoop.RunFrame();
            // The bundle's label shows the timer's remaining seconds, here 30, once a frame has
            // run.
            Assert.Equal("30s", bundle.timer.text);

            // The land's goal done, a tap on the land offers it.
            DrawnObject.Create("Dragon_Crimson_2_Root");
            Tap("FogArea_1", "OnMouseUpAsButton");
            Assert.Equal("$4.99", UI.FogGoals_PremiumLand_InfoPanel.GetComponent<Component_NGUI_PremiumLand>().PriceText.text);
            Tap("FogGoals_PremiumLand_InfoPanel", "Event_PurchaseButtonPressed");
            Assert.Equal(k_purchaseFailed, Modal("Modal_1Button"));
            Tap("Modal_1Button", "Event_Button1");
            // Unpaid, the land and the bundle both fail with the same modal. The fog stays and no
            // chests arrive.
            Tap("ModalTimedBundle", "OnPurchase");
            Assert.False(bundle.transitioner.IsShowing);
            Assert.Equal(k_purchaseFailed, Modal("Modal_1Button"));
            Tap("Modal_1Button", "Event_Button1");
            Assert.NotNull(GameTests.Find("FogArea_1"));
            Assert.Empty(OnBoard("Chest_Victory_2_Root"));

            Billing.SetPaid(true);
            // Cleared so the assertion below can only pass if this land purchase records a spend.
            InnerMetrics.MostRecentSpend = null;
            Tap("FogArea_1", "OnMouseUpAsButton");
            Tap("FogGoals_PremiumLand_InfoPanel", "Event_PurchaseButtonPressed");
            Assert.Null(GameTests.Find("FogArea_1"));
            // Buying the land removes its fog object and unfogs the board, as cell (8, 8) shows.
            Assert.False(Singleton<Board>.Instance.GetCell(8, 8).Fogged);
            Assert.NotNull(InnerMetrics.MostRecentSpend);

            // The next visit: the land stays open and the bundle is offered again.
            UI.Event_WorldMapButtonClicked();
            GameTests.RunUntil(() => Game.InWorld);
            Enter("Level_Home");
            Assert.Null(GameTests.Find("FogArea_1"));
            // After leaving and coming back, the land is still open and the bundle is offered
            // again. Its paid purchase puts both chests on the board and takes no gems.
            Tap("ModalTimedBundle", "OnPurchase");
            Assert.Equal(2, OnBoard("Chest_Victory_2_Root").Length);
            Assert.Equal(0, Amount(CurrencyID.Premium));
        }
        finally
        {
            Billing.SetPaid(false);
            ForgetOfferFlags();
        }
    }

    [Fact]
    public void AlarmBonus_OfferedInTheCamp_ThePaidSuccessTextShowsTheOfferedReduction()
    {
        // The flag is needed only while the camp loads. It is removed right after StartIn, and the
        // offer shown at entry stays on screen.
        Context.GetInstance().PutData("mdsettingsctx", "sttg/alarmbonusenabled", true, true);
        try
        {
            StartIn("Level_Home");
        }
        finally
        {
            Context.GetInstance().RemoveData("mdsettingsctx", "sttg/alarmbonusenabled");
        }
        Modal_TimedBonus offer = UI.TimedBonusModal;
        Assert.True(offer.m_transitioner.IsShowing);
        Assert.Equal("Your dragons sleep 10% less with this alarm clock.", offer.m_label_body.text);

        offer.Event_PurchaseButtonPressed();
        Assert.Equal(k_purchaseFailed, Modal("Modal_1Button"));
        // An unpaid purchase fails and the sleep reduction stays 0. The paid one sets it to the
        // offered 10 and closes the offer.
        Assert.Equal(0, GGAlarmClockManager.GetSleepReduction());
        Tap("Modal_1Button", "Event_Button1");

        Billing.SetPaid(true);
        try
        {
            offer.Event_PurchaseButtonPressed();
        }
        finally
        {
            Billing.SetPaid(false);
        }
        Assert.Equal("Success! | Your dragons now sleep 10% less.", Modal("Modal_1Button"));
        Assert.Equal(10, GGAlarmClockManager.GetSleepReduction());
        Assert.False(offer.gameObject.activeSelf);
    }

    [Fact]
    public void ProgressionDupeOffer_IsPaidInGems_ItsTimerUnderAMinuteShowsSecondsAlone()
    {
        StartIn("Level_Grasslands_1");
        DrawnObject glassCase = DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab("ProgressionDupe_1x1"));
        // The timer ID comes from the controller for this case, so the offer shows this case's
        // remaining time, 30s after one frame.
        GGServices.GetTimerManager().StartTimer(GGProgressionDupeController.Instance.GetTimerId(glassCase), 30);
        var offer = UI.Modal_ProgressionDupeOffer;

        UI.ShowProgressionDupeOffer(glassCase, PrefabDB.GetPrefab("Egg_Grass_1_Root"));
        PlayerLoop.RunFrame();
        Assert.Equal("30s", offer.timer.text);
        Assert.Equal("5", offer.purchaseButtonLabel.text);
        // The offer costs 5 gems. With none held, the purchase opens the gem store and the case
        // stays on the board.
        offer.OnPurchase();
        Assert.True(UI.PremiumMenu_Menu.activeSelf);
        Assert.Single(OnBoard("ProgressionDupe_1x1"));

        Currencies.Credit(CurrencyID.Premium, 5);
        UI.ShowProgressionDupeOffer(glassCase, PrefabDB.GetPrefab("Egg_Grass_1_Root"));
        offer.OnPurchase();
        PlayerLoop.RunFrame();
        Assert.Equal(0, Amount(CurrencyID.Premium));
        // Once paid, the closed case is replaced by its open variant, whose loot bundle holds just
        // the offered egg.
        Assert.Empty(OnBoard("ProgressionDupe_1x1"));
        Assert.Equal("Egg_Grass_1_Root", OnBoard("ProgressionDupe_1x1_Open").Single().CustomLootBundle.Items.Single().m_prefabName);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void AdButtonDrawsItsRewardAndAsksForTheAd_TheDummyServiceHasNoFill()
    {
        StartIn("Level_Grasslands_1");
        // The dummy ad adapter is what this test environment provides, and the final checks rely
        // on it giving no ad.
        Assert.IsType<DummyAndroidAdAdapter>(GGServices.GetAds());
        HUD_Button_Ad button = HUD_Button_Ad.Instance;
        Assert.False(button.gameObject.activeSelf);

        // The scene wired its possible rewards; the button shows once it is wanted.
        button.PossibleRewardPrefabs = new[] { PrefabDB.GetPrefab("Egg_Grass_1_Root") };
        button.gameObject.SetActive(true);
        PlayerLoop.RunFrame();
        Assert.Equal("Egg_Grass_1_Root", button.m_drawnButtonIcon.DrawnObj.Definition.PrefabName);

        Tap("HUD_Button_Ad", "Event_Pressed");
        Assert.Equal("Free Egg | Watch a video to get a free egg?", Modal("Modal_2Button"));
        // Accepting closes the question, but with no ad to play no egg is given and nothing
        // throws.
        Tap("Modal_2Button", "Event_Button1");
        Assert.Null(GameTests.Find("Modal_2Button"));
        Assert.Empty(OnBoard("Egg_Grass_1_Root"));
        Assert.Empty(PlayerLoop.Exceptions);
    }
}
