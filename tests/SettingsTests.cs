/*
 * Drives the world-map settings modal through the running game and checks what each control
 * changes and what is still there after a restart. Every test starts from GameTests.NewInstall and
 * Start, opens the modal through the world-map event handler, and sends the same messages a tap
 * would. Most tests answer the confirm dialogs each control raises by name and header. State held
 * in statics (tutorial flag, tracking, the shared settings context, purchase metrics, the console
 * writer) is put back in finally blocks so later tests begin from the defaults.
 */
using System;
using System.IO;
using BrataRen.Framework.Context;
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;
using Xunit;

/// <summary>The settings modal on the world map.</summary>
public class SettingsTests
{
    /// <summary>
    /// Opens the modal the way the map's settings button does and fails the test at once if it did
    /// not become active, so callers can go straight to tapping its controls.
    /// </summary>
    static Modal_Settings Open()
    {
        Singleton<WorldMap_UIEventHandler>.Instance.Event_SettingsButtonClicked();
        Modal_Settings settings = Singleton<WorldMap_UIEventHandler>.Instance.Modal_Settings;
        Assert.True(settings.gameObject.activeSelf);
        return settings;
    }

    /// <summary>
    /// SendMessage calls the named handler on any component of the object, with arg passed when
    /// given, and the extra frame lets anything the handler queued take effect. For example,
    /// Tap(popup, "OnItemClick", "French") picks that language.
    /// </summary>
    static void Tap(Component target, string handler = "OnClick", string arg = null)
    {
        target.gameObject.SendMessage(handler, arg);
        PlayerLoop.RunFrame();
    }

    /// <summary>Taps the button of the modal showing, which must have the header given.</summary>
    static void Answer(string modalName, string header, string button)
    {
        // No frame runs after the button message, so the caller's next Answer or assertion reads
        // the state the handler left straight away.
        GameObject modal = GameTests.Find(modalName);
        Assert.Equal(header, modal.GetComponent<GuiModal>().Label_Header.text);
        modal.SendMessage(button);
    }

    /// <summary>What a new process holds before it reads the settings save.</summary>
    static void ForgetSettings()
    {
        // Setting these back to the defaults after Quit means the values seen after the next Start
        // can only have come from the settings save.
        Game.TutorialOn = true;
        Game.TapConfirmSettingOn = false;
        LocalizationManager.CurrentLanguage = "English";
    }

    /// <summary>
    /// Each tap flips a control away from its new-install default. The second half checks every one
    /// again after a restart, so a control that was shown but never saved would fail there.
    /// </summary>
    [Fact]
    public void TheTogglesAndTheLanguageTappedAreKeptAndComeBackAfterARestart()
    {
        GameTests.NewInstall();
        GameTests.Start();
        Modal_Settings settings = Open();
        try
        {
            Tap(settings.m_soundToggle);
            Tap(settings.m_musicToggle);
            Tap(settings.m_tapConfirmToggle);
            Tap(settings.m_tutorialToggle);
            Tap(settings.m_languagePopup, "OnItemClick", "French");
            Tap(settings, "Event_Done");
            // Event_Done closes the modal. The sound and tutorial assertions show that the taps
            // reached the game itself and not only the toggles.
            Assert.False(settings.gameObject.activeSelf);
            Assert.False(Singleton<AudioManager>.Instance.IsSoundOn);
            Assert.False(Game.TutorialOn);
            GameTests.Quit();
            ForgetSettings();

            GameTests.Start();
            settings = Open();
            Assert.False(settings.m_soundToggle.isOn);
            Assert.False(settings.m_musicToggle.isOn);
            // The tap-confirm setting starts off (see ForgetSettings), so the toggle being on here
            // proves the tapped value was read back from the save.
            Assert.True(settings.m_tapConfirmToggle.isOn);
            Assert.False(settings.m_tutorialToggle.isOn);
            Assert.Equal("French", LocalizationManager.CurrentLanguage);
        }
        finally
        {
            // Runs even when an assertion fails, so the next test does not inherit French or a
            // changed toggle.
            GameTests.Quit();
            ForgetSettings();
        }
    }

    /// <summary>
    /// The toggle tap turns the tutorial off first, so the check after the confirmed reset that it
    /// is on again shows the reset did it.
    /// </summary>
    [Fact]
    public void ResettingTheTutorialAsksFirst_ThenDeletesItsFileAndTheTipsShownAndTurnsItOn()
    {
        string dir = GameTests.NewInstall();
        GameTests.Start();
        Modal_Settings settings = Open();
        Tap(settings.m_tutorialToggle);
        TomeTip.TipsShownBefore.Add("tip-guid");
        // Writes the tutorial file together with the recorded tip, so the reset has both a file to
        // delete and a list to empty.
        SaveLoad.SaveTutorial();
        string file = Path.Combine(dir, SaveData_Tutorial.SaveFileName);
        Assert.True(File.Exists(file));

        Tap(settings, "Event_ResetTutorialTapped");
        // Button1 declines. The file stays and the tutorial stays off.
        Answer("Modal_2Button", "Reset Tutorial?", "Event_Button1");
        Assert.True(File.Exists(file));
        Assert.False(Game.TutorialOn);

        Open();
        Tap(settings, "Event_ResetTutorialTapped");
        // Button2 confirms. The file is deleted, the shown-tips list is emptied, and both the flag
        // and the toggle turn back on, followed by a one-button success dialog.
        Answer("Modal_2Button", "Reset Tutorial?", "Event_Button2");
        Assert.False(File.Exists(file));
        Assert.Empty(TomeTip.TipsShownBefore);
        Assert.True(Game.TutorialOn);
        Assert.True(settings.m_tutorialToggle.isOn);
        Answer("Modal_1Button", "Success!", "Event_Button1");
        GameTests.Quit();
    }

    [Fact]
    public void TheDataToggleTurnsTrackingOffAndOn_TheNotificationsToggleShowsOnlyWithTheFeature_ChildModeOpensItsModal()
    {
        GameTests.NewInstall();
        // Removing the notifications key before Start makes the modal open without the
        // notifications toggle, as asserted further down.
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/localnotifenabled");
        GameTests.Start();
        Modal_Settings settings = Open();
        try
        {
            GameTests.Tap(settings.m_dataToggle.gameObject, "OnClick");
            // Button2 on the data dialog turns tracking off and Button1 turns it back on. Each
            // answer is followed by a one-button "Setting Changed" notice, and the modal is opened
            // again before the next tap.
            Answer("Modal_2Button", "Data Collection", "Event_Button2");
            Assert.False(Track.Enabled);
            Assert.False(settings.m_dataToggle.isOn);
            Answer("Modal_1Button", "Setting Changed", "Event_Button1");
            Open();
            GameTests.Tap(settings.m_dataToggle.gameObject, "OnClick");
            Answer("Modal_2Button", "Data Collection", "Event_Button1");
            Assert.True(Track.Enabled);
            Assert.True(settings.m_dataToggle.isOn);
            Answer("Modal_1Button", "Setting Changed", "Event_Button1");

            Open();
            Assert.False(settings.m_notificationsToggle.gameObject.activeInHierarchy);
            // Setting the key alone does not show the toggle. The modal is closed with Done and
            // opened again so it reads the key, after which the data toggle is hidden and the
            // notifications toggle can be tapped.
            Context.GetInstance().PutData("mdsettingsctx", "sttg/localnotifenabled", true, true);
            Tap(settings, "Event_Done");
            Open();
            Assert.False(settings.m_dataToggle.gameObject.activeInHierarchy);
            Tap(settings.m_notificationsToggle);
            Assert.True(Game.Instance.Notifications.isLocalNotificationsOn);

            // Child mode does not flip a setting in place. It closes the settings modal and shows
            // the child-mode transitioner.
            GameTests.Tap(settings.m_childModeToggle.gameObject, "OnClick");
            Assert.False(settings.gameObject.activeSelf);
            Assert.True(settings.m_childModeTransitioner.gameObject.activeInHierarchy);
        }
        finally
        {
            // Tracking and the notifications key outlive Quit, so they are put back here for the
            // tests that follow.
            Track.Enable();
            Context.GetInstance().RemoveData("mdsettingsctx", "sttg/localnotifenabled");
            GameTests.Quit();
        }
    }

    /// <summary>
    /// Console output is captured for the whole test because the help, hints and email actions are
    /// seen only through lines the game writes there. The log is checked after the finally block,
    /// once the console has been restored.
    /// </summary>
    [Fact]
    public void RestoreGivesBackWhatTheStoreRecordedOnce_ContactUsOpensHelpWithThePlayersData_HintsAndEmailOpenTheirLinks()
    {
        string dir = GameTests.NewInstall();
        // A new process holds no purchases until its save is read.
        InnerMetrics.NumPurchasesMade = 0;
        InnerMetrics.GemsPurchased = 0;
        GameTests.Start();
        Modal_Settings settings = Open();
        TextWriter original = Console.Out;
        var console = new StringWriter();
        Console.SetOut(console);
        try
        {
            // The store recorded nothing bought, paid switch or not: the restore goes through and restores nothing.
            Billing.SetPaid(true);
            // The restore goes through its confirm dialog and success notice even with the paid
            // switch on, and with nothing recorded the premium amount stays 0.
            Tap(settings, "Event_RestorePurchasesButtonPressed");
            Answer("Modal_2Button", "Restore Purchases", "Event_Button1");
            Answer("Modal_1Button", "Purchases Restored", "Event_Button1");
            Assert.Equal(0, Currencies.GetCurrencyAmount(CurrencyID.Premium));

            Open();
            // Contact Us is tapped twice. With 0 gems purchased the log carries "gems_amount":0
            // and "never", and after setting GemsPurchased to 100 it carries "gems_purchased":100
            // and "always".
            Tap(settings, "Event_ContactUsTapped");
            InnerMetrics.GemsPurchased = 100;
            Tap(settings, "Event_ContactUsTapped");
            Tap(settings, "Event_OpenHintsPageTapped");
            Open();
            Tap(settings, "Event_EmailDeveloperTapped");
            Answer("Modal_2Button", "Email the Developers", "Event_Button1");

            // The store's record of a pack sold once, which the game has lost, comes back once.
            File.WriteAllText(Path.Combine(dir, "Store.txt"), "gems_once\n");
            for (int i = 0; i < 2; i++)
            {
                Open();
                Tap(settings, "Event_RestorePurchasesButtonPressed");
                Answer("Modal_2Button", "Restore Purchases", "Event_Button1");
                Answer("Modal_1Button", "Purchases Restored", "Event_Button1");
                Assert.Equal(400, Currencies.GetCurrencyAmount(CurrencyID.Premium));
            }
        }
        finally
        {
            // Put back before the log assertions, so a failure there still leaves the console, the
            // paid switch and the metrics as other tests expect.
            Console.SetOut(original);
            Billing.SetPaid(false);
            InnerMetrics.GemsPurchased = 0;
            InnerMetrics.NumPurchasesMade = 0;
            GameTests.Quit();
        }
        string log = console.ToString();
        Assert.Contains("\"gems_amount\":0,", log);
        Assert.Contains("\"servogram_id\":\"" + GGServices.GetUserService().GetUserID() + "\"", log);
        Assert.Contains("\"enableContactUs\":\"never\"", log);
        Assert.Contains("\"gems_purchased\":100,", log);
        Assert.Contains("\"enableContactUs\":\"always\"", log);
        Assert.Contains("Application.OpenURL: http://www.gamehints.example/tips--tricks.html", log);
        Assert.Contains("Application.OpenURL: mailto:", log);
    }
}
