/*
 * Checks which custom analytics events go out through Track by capturing the "[UnityAnalytics]"
 * lines written to the console while game actions run. Each test starts a new install and game
 * through GameTests and quits in a finally block. Tests that change global state (tracking
 * switched off, the too-many-requests flag, the queue of send times) restore it there, so later
 * tests start from the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>The custom analytics events: UnityCustomEventSender through Track.</summary>
public class CustomEventTests
{
    /// <summary>What the console got while the action ran.</summary>
    static string Logged(Action action)
    {
        // Console.Out is restored in finally even when the action throws, so a failing assert
        // cannot leave later tests writing into a dropped writer.
        TextWriter original = Console.Out;
        var console = new StringWriter();
        Console.SetOut(console);
        try { action(); }
        finally { Console.SetOut(original); }
        return console.ToString();
    }

    static void EnterGrasslands1()
    {
        Game.Instance.LoadLevel("Level_Grasslands_1");
        GameTests.RunUntil(() => Game.InLevelOrHome);
    }

    [Fact]
    public void ALevelLoadGoesOutThroughTrack_NotWhileTrackingIsOff()
    {
        GameTests.NewInstall();
        GameTests.Start();

        Assert.Contains("[UnityAnalytics] Level_Load {\"level_id\":\"Level_Grasslands_1\",\"result\":\"success\"}", Logged(EnterGrasslands1));

        Track.Disable();
        try
        {
            Singleton<InLevel_UIEventHandler>.Instance.Event_WorldMapButtonClicked();
            GameTests.RunUntil(() => Game.InWorld);
            Assert.DoesNotContain("[UnityAnalytics]", Logged(EnterGrasslands1));
        }
        finally
        {
            Track.Enable();
            GameTests.Quit();
        }
    }

    [Fact]
    public void ALevelsFirstWinAndTheAnswerToAShownRatingPromptGoOut()
    {
        GameTests.NewInstall();
        GameTests.Start();
        EnterGrasslands1();
        // LevelCompleted is called directly instead of playing to a win; on a new install the
        // first call logs LevelFirstWin, and after a trip back to the map the second call logs
        // none.
        Assert.Contains("[UnityAnalytics] LevelFirstWin {\"level_id\":\"Level_Grasslands_1\"}", Logged(Game.Instance.LevelCompleted));
        GameTests.Tap("InLevel_UIEventHandler", "Event_WorldMapButtonClicked");
        GameTests.RunUntil(() => Game.InWorld);
        EnterGrasslands1();
        Assert.DoesNotContain("LevelFirstWin", Logged(Game.Instance.LevelCompleted));

        // "Meh" on the game's own question shows no rating prompt, so no answer to one goes out.
        Game.Instance.ShowPreRateDialog();
        Assert.DoesNotContain("Rating_Response", Logged(() => GameTests.Tap("Modal_2Button", "Event_Button2")));
        GameTests.Tap("Modal_1Button", "Event_Button1");
        Game.Instance.ShowPreRateDialog();
        // Button1 on the game's question leads on to the rating prompt, and that prompt's remind
        // handler is expected to report the answer as "not now".
        GameTests.Tap("Modal_2Button", "Event_Button1");
        Assert.Contains("[UnityAnalytics] Rating_Response {\"response\":\"not now\"}", Logged(() => GameTests.Tap("UniRate", "UniRateUserWantsToRemind")));
        GameTests.Quit();
    }

    [Fact]
    public void AfterTheServiceRefusesForTooManyRequestsLevelLoadsStopUntilTheGameResumes()
    {
        GameTests.NewInstall();
        GameTests.Start();
        // The private static queue of send times in Analytics is reached by reflection so the test
        // can empty it below, which is what lets the service take events again.
        var sent = (Queue<DateTime>)typeof(Analytics).GetField("s_sent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        try
        {
            Logged(() =>
            {
                // The cap of 1000 sends turns a sender that never trips the flag into a failed
                // assert instead of an endless loop.
                for (int i = 0; i < 1000 && !UnityCustomEventSender.TooManyRequestsReached; i++)
                    Track.PreRatingPopup_LoveIt();
            });
            Assert.True(UnityCustomEventSender.TooManyRequestsReached);

            // An hour later the service takes events again, but level loads stay held back until the game resumes.
            sent.Clear();
            Assert.Equal("", Logged(() => Track.LevelLoadSuccessful("Level_Grasslands_1")));
            Assert.Contains("Rating_PreResponse", Logged(Track.PreRatingPopup_Meh));

            // Resuming is driven by sending OnApplicationPause(false) to the Game object, after
            // which level loads are logged again.
            GameTests.Find("Game").SendMessage("OnApplicationPause", false);
            Assert.Contains("Level_Load", Logged(() => Track.LevelLoadSuccessful("Level_Grasslands_1")));
        }
        finally
        {
            sent.Clear();
            UnityCustomEventSender.TooManyRequestsReached = false;
            GameTests.Quit();
        }
    }
}
