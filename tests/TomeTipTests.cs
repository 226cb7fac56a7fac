/*
 * Checks the tome-tip dialog of the level UI: paging through a level's opening tip, finishing a
 * tip, and how this interacts with the tutorial setting and a restart. Tests start from
 * BoardObjectTests.NewStart and enter Grasslands 1 from the map, which shows that level's two-page
 * tip when the tutorial is on. Taps are messages to the dialog followed by one frame. Tips count
 * as shown once they are in TomeTip.TipsShownBefore, and that list is saved.
 */
using UnityEngine;
using Xunit;

/// <summary>The tome tips in their dialog.</summary>
public class TomeTipTests
{
    static NGUI_TomeTipDialog Dialog
    {
        get { return Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent; }
    }

    static void EnterGrasslands1()
    {
        GameTests.Find("Level_Grasslands_1").SendMessage("OnClick");
        GameTests.Find("LevelInfoPanel").SendMessage("PlayLevelButtonClicked");
        // Waits for Playing state, since the level's tip is shown once play starts.
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
    }

    static void Tap(string handler)
    {
        Dialog.SendMessage(handler);
        PlayerLoop.RunFrame();
    }

    [Fact]
    public void TheLevelsStartTipPagesForwardAndBack_AndOnceFinishedStaysFinishedAfterARestart()
    {
        BoardObjectTests.NewStart();
        EnterGrasslands1();

        Assert.True(Dialog.IsShowing);
        Assert.Equal("The Dead Lands", Dialog.m_label_header.text);
        Assert.Equal("This land is dead. Merge three objects alike to heal the land under them.", Dialog.m_label_textWide.text);
        Assert.Equal("1/2", Dialog.m_label_pageCount.text);
        Assert.False(Dialog.m_obj_prevArrow.activeSelf);
        Assert.True(Dialog.m_obj_nextArrow.activeSelf);

        // "Tapped" moves forward. On page 2 the narrow text and a focus object replace the wide
        // text, and the done checkmark marks the last page.
        Tap("Tapped");
        Assert.Equal("2/2", Dialog.m_label_pageCount.text);
        Assert.True(Dialog.m_obj_textNarrow.activeSelf);
        Assert.StartsWith("A Healing Orb heals", Dialog.m_label_textNarrow.text);
        Assert.Equal("Healing Orb", Dialog.m_label_focusObject.text);
        Assert.False(Dialog.m_label_textWide.gameObject.activeInHierarchy);
        Assert.True(Dialog.m_obj_doneCheckmark.activeSelf);

        Tap("PreviousTapped");
        Assert.Equal("1/2", Dialog.m_label_pageCount.text);
        Assert.False(Dialog.m_label_textNarrow.gameObject.activeInHierarchy);
        Tap("Tapped");
        // A tap on the last page finishes the tip and closes the dialog.
        Tap("Tapped");
        Assert.False(Dialog.gameObject.activeSelf);

        GameTests.Find("InLevel_UIEventHandler").SendMessage("Event_WorldMapButtonClicked");
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);
        GameTests.Quit();
        // The in-memory list is emptied after Quit, so a tip that stays hidden after the restart
        // shows it was recorded in the save.
        TomeTip.TipsShownBefore.Clear();
        GameTests.Start();
        EnterGrasslands1();
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.Null(Dialog.m_currentTomeTip);
    }

    [Fact]
    public void WithTheTutorialOffTheLevelsTipWaits_AndShowsOnceItIsOnAgain()
    {
        BoardObjectTests.NewStart();
        TomeTip.TipsShownBefore.Clear();
        try
        {
            TapTutorialToggle();
            EnterGrasslands1();
            // Another tip is asked for too, and neither it nor the level's tip shows while the
            // tutorial is off. The level's tip is not recorded as shown, so it can still appear
            // later.
            TomeTip.ShowGameTip(GameTipTypeID.Tip_ScreenDragLock);
            Assert.False(Dialog.gameObject.activeSelf);
            Assert.DoesNotContain("Tip_Level_Grasslands_1", TomeTip.TipsShownBefore);

            GameTests.Find("InLevel_UIEventHandler").SendMessage("Event_WorldMapButtonClicked");
            GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);
            TapTutorialToggle();
            EnterGrasslands1();
            Assert.True(Dialog.gameObject.activeSelf);
        }
        finally
        {
            // Put back even on failure, since the tutorial flag is a static that outlives the
            // test.
            Game.TutorialOn = true;
        }
    }

    static void TapTutorialToggle()
    {
        Singleton<WorldMap_UIEventHandler>.Instance.Event_SettingsButtonClicked();
        GameTests.Tap(Singleton<WorldMap_UIEventHandler>.Instance.Modal_Settings.m_tutorialToggle.gameObject, "OnClick");
    }

    [Fact]
    public void AOnePageTip_ShowsNoPageCount_AndOneTapFinishesIt()
    {
        BoardObjectTests.NewStart();
        EnterGrasslands1();
        // The two taps finish the level's own two-page tip first, so the dialog is free for the
        // one-page tip.
        Tap("Tapped");
        Tap("Tapped");

        TomeTip.ShowGameTip(GameTipTypeID.Tip_ScreenDragLock);
        Assert.True(Dialog.IsShowing);
        // A one-page tip hides the page count and shows the checkmark at once. One tap closes it
        // and records it as shown.
        Assert.False(Dialog.m_obj_pageCount.activeSelf || Dialog.m_label_pageCount.gameObject.activeInHierarchy);
        Assert.True(Dialog.m_obj_doneCheckmark.activeSelf);
        Tap("Tapped");
        Assert.False(Dialog.IsShowing);
        Assert.Contains("Tip_ScreenDragLock", TomeTip.TipsShownBefore);
    }
}
