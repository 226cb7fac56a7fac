/*
 * Runs service init against a new data folder and checks which A/B flags and chalice data end up
 * in the database and in the shared settings context. NewInstall creates a temp folder, points
 * MD_DATA_DIR at it and, if a config is given, writes the backend's A/B answer there. NewRun
 * clears what a process holds: the player loop, the settings keys and the static chalice cache.
 * Most tests call GGServices.Init, then PlayerLoop.Quit and NewRun before a second Init, to check
 * that values stored on the first run reach the settings on the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BrataRen.Framework.ConfigABTest;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.GameAnalytics;
using BrataRen.Framework.Services.GameAnalytics.EventGrabber;
using BrataRen.MergeDragons;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class ServicesInitTests
{
    /// <summary>
    /// Settings keys for the on/off flags the A/B config controls; both runs check each of them.
    /// </summary>
    static readonly string[] s_flags =
    {
        "sttg/starterpackenabled", "sttg/premiumlandenabled", "sttg/localnotifenabled", "sttg/rewardedenabled",
        "sttg/alarmbonusenabled", "sttg/retentionchestsenabled", "sttg/questenabled", "sttg/timedchestbundlesenabled",
        "sttg/challengelevelsenabled",
    };

    /// <summary>
    /// Chalice test data with a cap, a starting count, a refresh time and a cost map holding one
    /// level.
    /// </summary>
    const string k_chalice = "{\"chaliceCap\":40,\"startingChaliceCount\":50,\"chaliceRefreshDurationSeconds\":60,\"chaliceCostByLevelId\":{\"Level_Grasslands_1\":3}}";

    /// <summary>A fresh data folder, holding the A/B service's answer when one is given: a new install.</summary>
    static void NewInstall(string abTestConfig)
    {
        string dir = Path.Combine(Path.GetTempPath(), "md-svcinit-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        System.Environment.SetEnvironmentVariable("MD_DATA_DIR", dir);
        if (abTestConfig != null)
            File.WriteAllText(Path.Combine(dir, "GameBackend.json"), "{\"abTest\":{\"test\":\"t1\",\"variant\":\"v2\",\"config\":" + abTestConfig + "}}");
        NewRun();
    }

    /// <summary>What the process held is gone: the objects, the shared settings context and the chalice cache.</summary>
    static void NewRun()
    {
        PlayerLoop.Reset();
        foreach (string key in s_flags)
            Context.GetInstance().RemoveData("mdsettingsctx", key);
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/premiumland2state");
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/chalicedata");
        // Clears the static cache through reflection, so the next read takes the chalice data from
        // the settings rather than from an earlier run.
        typeof(ChaliceTestManager).GetField("chaliceDataCached", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    static object Setting(string key)
    {
        return Context.GetInstance().GetData("mdsettingsctx", key);
    }

    [Fact]
    public void FirstRunStoresTheABFlagsAndTheNextRunCopiesThemIntoTheSettings()
    {
        // pl_enabled is the string "False", so only the premium land flag should be off;
        // unknown_flag maps to no settings key.
        var config = new Dictionary<string, object>
        {
            { "sp_enabled", true }, { "pl_enabled", "False" }, { "ln_enabled", true }, { "rv_enabled", true },
            { "abonus_enabled", true }, { "retention_chests_enabled", true }, { "dq_enabled", true },
            { "timed_bundle_chests_enabled", true }, { "challenge_levels_enabled", true }, { "premium_land_2_state", 2 },
            { "unknown_flag", true }, { "chalice_data", JsonConvert.DeserializeObject(k_chalice) },
        };
        NewInstall(JsonConvert.SerializeObject(config));

        GGServices.Init();

        Assert.True(GGServices.HasABTestLoaded());
        Assert.False(GGServices.IsABTestLoading());
        foreach (string key in s_flags)
        {
            // Each flag must agree in the database and in the settings: true for all of them
            // except premium land.
            Assert.Equal(key != "sttg/premiumlandenabled", GGServices.GetDB().GetBool(key, false));
            Assert.Equal(key != "sttg/premiumlandenabled", Setting(key));
        }
        Assert.Equal(2, GGServices.GetDB().GetInt("sttg/premiumland2state", 0));
        // The settings hold the chalice data as a parsed ChaliceTestData, not as raw JSON.
        Assert.Equal(40, ((ChaliceTestData)Setting("sttg/chalicedata")).chaliceCap);
        Assert.True(GGServices.GetBundleManager().IsBundleEnabled("starter_pack_bundle"));

        PlayerLoop.Quit();
        NewRun();
        GGServices.Init();

        foreach (string key in s_flags)
            Assert.Equal(key != "sttg/premiumlandenabled", Setting(key));
        Assert.Equal(2, Setting("sttg/premiumland2state"));
        // On the second run the chalice data comes from what the first run stored, not from the
        // backend answer.
        Assert.Equal(50, ((ChaliceTestData)Setting("sttg/chalicedata")).startingChaliceCount);
        Assert.False(GGServices.IsABTestLoading());
    }

    [Fact]
    public void AFailedABAnswerLeavesTheOffersOff()
    {
        // No backend file is written, so the A/B answer fails, but loading still counts as
        // finished.
        NewInstall(null);

        GGServices.Init();

        Assert.True(GGServices.HasABTestLoaded());
        // On the failed first run the two offer flags are set false, the quest flag is left unset,
        // and nothing is written to the database.
        Assert.Equal(false, Setting("sttg/starterpackenabled"));
        Assert.Equal(false, Setting("sttg/premiumlandenabled"));
        Assert.Null(Setting("sttg/questenabled"));
        Assert.False(GGServices.GetDB().HasKey("sttg/starterpackenabled"));

        PlayerLoop.Quit();
        NewRun();
        GGServices.Init();

        foreach (string key in s_flags)
            Assert.Equal(false, Setting(key));
        // On the next run every flag reads false and premium land 2 reads state 0.
        Assert.Equal(0, Setting("sttg/premiumland2state"));
        Assert.Null(Setting("sttg/chalicedata"));
        Assert.False(GGServices.GetBundleManager().IsBundleEnabled("starter_pack_bundle"));
    }

    [Fact]
    public void ChaliceGettersUseTheTestDataWithOrWithoutACostMap()
    {
        // The base energy storage is the cap used when no chalice data exists, as the last case
        // checks.
        Globals.CurrencyBaseStorageAmounts[CurrencyID.Energy] = 30;
        NewInstall("{\"chalice_data\":" + k_chalice + "}");
        GGServices.Init();

        Assert.Equal(40, ChaliceTestManager.GetChaliceCap());
        Assert.Equal(50, ChaliceTestManager.GetChaliceStartingCount());
        Assert.Equal(60, ChaliceTestManager.GetChaliceRefreshDurationInSeconds(600));
        // The cost map holds only Level_Grasslands_1, so its cost is 3, while any other level gets
        // the default passed in, 5.
        Assert.Equal(3, ChaliceTestManager.GetChaliceCostForLevel("Level_Grasslands_1", 5));
        Assert.Equal(5, ChaliceTestManager.GetChaliceCostForLevel("Level_Grasslands_2", 5));

        // Data without a cost map (or any value) falls back to the defaults.
        NewInstall("{\"chalice_data\":{\"chaliceCap\":45}}");
        GGServices.Init();
        Assert.Equal(45, ChaliceTestManager.GetChaliceCap());
        // Values missing from the data fall back to defaults: the passed refresh time of 600, the
        // passed cost and a starting count of 38.
        Assert.Equal(38, ChaliceTestManager.GetChaliceStartingCount());
        Assert.Equal(600, ChaliceTestManager.GetChaliceRefreshDurationInSeconds(600));
        Assert.Equal(5, ChaliceTestManager.GetChaliceCostForLevel("Level_Grasslands_1", 5));

        // Data that is not an object is refused and the stored data stays.
        ChaliceTestManager.SetChaliceData("cap 99");
        Assert.Equal(45, ChaliceTestManager.GetChaliceCap());

        NewInstall(null);
        GGServices.Init();
        Assert.Null(ChaliceTestManager.GetChaliceData());
        Assert.Equal(30, ChaliceTestManager.GetChaliceCap());
        Assert.Equal(5, ChaliceTestManager.GetChaliceCostForLevel("Level_Grasslands_1", 5));
    }

    [Fact]
    public void AnAnalyticsEventCarriesItsFieldsAndTheConfigValues()
    {
        // An empty config still gives an A/B answer with a test and a variant for the events to
        // carry.
        NewInstall("{}");
        GGServices.Init();
        PlayerLoop.Quit();
        NewRun();
        GGServices.Init();

        GGAnalyticsHelper.SendUIEvent("HUD", "Ad");

        // The last event the analytics server received is the one this call sent.
        GrabbedEvent sent = GameAnalyticsServer.Received[GameAnalyticsServer.Received.Count - 1];
        Assert.Equal("ui_interaction", sent.Name);
        Assert.Equal("HUD", sent.Fields["screen"]);
        Assert.Equal("Ad", sent.Fields["element"]);
        Assert.Equal("t1", sent.Fields["test_key"]);
        Assert.Equal("v2", sent.Fields["variant_key"]);
        Assert.Equal("YOUR_APPLICATION_ID", sent.Fields["application_id"]);
        Assert.Equal("Production", sent.Fields["environment"]);
        Assert.Equal(GGServices.GetUserService().GetUserID(), sent.Fields["user_id"]);
    }
}
