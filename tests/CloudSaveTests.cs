/*
 * Tests cloud save through the game's UI against a backend that is kept as a store file. xUnit
 * builds the class anew for each test and disposes it afterwards, so MD_FB_USER is set for one
 * test only. Connect presses the map's cloud button and then the modal's connect button.
 * StoreInBackend writes a save and its metadata into the player's backend entry.
 * AssertBackendHoldsTheSaveFolder checks that the stored save matches the local save folder file
 * by file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.MergeDragons;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>Cloud save: connect with Facebook, upload on a scene change, a save found in the backend.</summary>
public class CloudSaveTests : IDisposable
{
    static GGCloudSave Cloud { get { return Game.Instance.CloudSave; } }
    static WorldMap_UIEventHandler Map { get { return Singleton<WorldMap_UIEventHandler>.Instance; } }
    static HUD_Button_CloudSettings Hud { get { return Singleton<HUD_Button_CloudSettings>.Instance; } }

    public CloudSaveTests()
    {
        System.Environment.SetEnvironmentVariable("MD_FB_USER", "alice");
    }

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable("MD_FB_USER", null);
    }

    /// <summary>The map's cloud button, then the settings modal's connect button.</summary>
    static void Connect()
    {
        Tap(Map.gameObject, "Event_CloudSaveButtonClicked");
        Tap("Modal_CloudSaveSettings", "Event_ButtonPress_ConnectFacebook");
    }

    static void StoreInBackend(string saveData, string appVersion)
    {
        // The stored data is loaded, changed and saved again, so other players' entries are kept.
        BackendData data = BackendStore.Load();
        data.Player("alice").playerData["save_data"] = saveData;
        // The metadata carries three stars and the app version given, which lets a test store a
        // save from another version.
        data.Player("alice").playerData["save_metadata"] = GGCloudSaveUtilities.Serialize(new GGSaveMetaData { date = DateTime.Now, stars = 3, appVersion = appVersion });
        BackendStore.Save(data);
    }

    /// <summary>The backend's save decodes to the save folder's files, each to the same bytes.</summary>
    static void AssertBackendHoldsTheSaveFolder()
    {
        // save_data is a serialized map from file name to Base64 contents; the counts must match,
        // so an extra or a missing file fails the check.
        var stored = GGCloudSaveUtilities.Deserialize<Dictionary<string, string>>(BackendStore.Load().players["alice"].playerData["save_data"]);
        string[] files = GGSave.GetSaveFilePaths(GGSave.saveDirectory);
        Assert.Equal(files.Length, stored.Count);
        foreach (string path in files)
            Assert.Equal(File.ReadAllBytes(path), Convert.FromBase64String(stored[Path.GetFileName(path)]));
    }

    [Fact]
    public void ConnectSyncsAndASceneChangeUploads_ANewInstallFindsTheSaveAndLoadsIt()
    {
        // NewInstall returns the install's folder, which is used later to copy its backend file.
        string first = GameTests.NewInstall();
        GameTests.Start();
        // The quit and restart come before connecting so that the save files exist; on a bare new
        // install the first upload fails, as the next test shows.
        GameTests.Quit();
        GameTests.Start();
        Connect();
        Assert.True(Cloud.isCloudSyncActive);
        // The spinner shows while syncing, then goes away without the failed state.
        Assert.True(Hud.Container_Connected.activeSelf && Hud.Container_Spinner.activeSelf);
        GameTests.RunUntil(() => !Hud.Container_Spinner.activeSelf);
        Assert.False(Hud.Container_SyncFailed.activeSelf);

        Currencies.Credit(CurrencyID.Coins, 100);
        int coins = Currencies.GetCurrencyAmount(CurrencyID.Coins);
        // Loading a level changes the scene, and that starts the upload this step waits for.
        Game.Instance.LoadLevel("Level_Grasslands_1");
        GameTests.RunUntil(() => !Cloud.isSyncing);
        AssertBackendHoldsTheSaveFolder();
        GameTests.RunUntil(() => Game.GameState == GameStateID.InLevel);
        GameTests.Quit();

        string second = GameTests.NewInstall();
        // The second install gets the first install's backend file, so it finds the uploaded save.
        File.Copy(Path.Combine(first, "GameBackend.json"), Path.Combine(second, "GameBackend.json"));
        GameTests.Start();
        // One extra local coin makes the local save differ, so the coin check below shows that the
        // cloud save was loaded.
        Currencies.Credit(CurrencyID.Coins, 1);
        Connect();
        // Sync stays off while the found-save choice is open; Button1 takes the cloud save and
        // reloads the world map.
        Assert.False(Cloud.isCloudSyncActive);
        Tap("Modal_2Button", "Event_Button1");
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap && Application.loadedLevelName == "Scene_WorldMap");

        Assert.True(Cloud.isCloudSyncActive);
        // After the load, the save folder is no longer the new install's folder.
        Assert.NotEqual(second, GGSave.saveDirectory);
        AssertBackendHoldsTheSaveFolder();
        Assert.Equal(coins, Currencies.GetCurrencyAmount(CurrencyID.Coins));

        // Another Facebook user signing in on this device has a player of their own, with no save yet.
        Tap(Map.gameObject, "Event_CloudSaveButtonClicked");
        Tap("Modal_CloudSaveSettings", "Event_ButtonPress_DisconnectFacebook");
        Tap("Modal_1Button", "Event_Button1");
        System.Environment.SetEnvironmentVariable("MD_FB_USER", "bob");
        Connect();
        Assert.True(Cloud.isCloudSyncActive);
        // The second user has no save, so connecting brings up no choice modal.
        Assert.Null(GameTests.Find("Modal_2Button"));
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void FirstTimeGemsOnlyOnce_AFailedUploadShowsOnTheButton_DisconnectTurnsSyncOff()
    {
        GameTests.NewInstall();
        GameTests.Start();
        int gems = Currencies.GetCurrencyAmount(CurrencyID.Premium);
        Connect();
        Tap("Modal_1Button", "Event_Button1");
        // Connecting on a new install brings up two one-button modals in a row.
        Tap("Modal_1Button", "Event_Button1");
        // The first connection grants 25 gems.
        Assert.Equal(gems + 25, Currencies.GetCurrencyAmount(CurrencyID.Premium));
        // A new install has not written every save file yet, so the first upload fails.
        Assert.True(Hud.Container_SyncFailed.activeSelf);

        Tap(Map.gameObject, "Event_CloudSaveButtonClicked");
        // After the first grant, the gem bonus label is hidden.
        Assert.False(Map.Modal_CloudSaveSettings.Label_FirstTimeGemBounsAmount.gameObject.activeInHierarchy);
        Tap("Modal_CloudSaveSettings", "Event_ButtonPress_DisconnectFacebook");
        Tap("Modal_1Button", "Event_Button1");
        Assert.False(Cloud.isCloudSyncActive);
        Assert.True(Hud.Container_Disconnected.activeSelf && !Hud.Container_SyncFailed.activeSelf);

        Connect();
        Tap("Modal_1Button", "Event_Button1");
        // Reconnecting brings up only one modal and grants no gems again.
        Assert.Null(GameTests.Find("Modal_1Button"));
        Assert.Equal(gems + 25, Currencies.GetCurrencyAmount(CurrencyID.Premium));
        Assert.True(Cloud.isCloudSyncActive);
    }

    [Fact]
    public void SaveFound_ABrokenOneKeepsTheLocal_OneOfAnotherVersionOffersOnlyKeeping_KeepAndDisconnectOrUpload()
    {
        GameTests.NewInstall();
        GameTests.Start();
        GameTests.Quit();
        GameTests.Start();
        // "{}" is a save that holds no files, so choosing it should fail.
        StoreInBackend("{}", AppSettings.version);
        Connect();
        Tap("Modal_2Button", "Event_Button1");
        Assert.Equal("Whoops!", GameTests.Find("Modal_1Button").GetComponent<GuiModal>().Label_Header.text);
        Assert.False(Cloud.isCloudSyncActive);
        // The failed load leaves the save folder at the root directory.
        Assert.Equal(GGSave.rootDirectory, GGSave.saveDirectory);
        Tap("Modal_1Button", "Event_Button1");

        StoreInBackend("{}", "0.9.0");
        Connect();
        // A save from another version skips the two-button choice and shows only the option to
        // keep the local save.
        Assert.Null(GameTests.Find("Modal_2Button"));
        Tap(Map.Modal_CloudSaveFound.gameObject, "Event_ButtonPress_KeepLocalSave");
        Tap(Map.Modal_CloudSaveUploadChoice.gameObject, "Event_ButtonPress_KeepLocal");
        Assert.False(Cloud.isCloudSyncActive);
        // Keeping local without uploading turns sync off and leaves the backend's save as it was.
        Assert.Equal("{}", BackendStore.Load().players["alice"].playerData["save_data"]);

        Connect();
        Tap(Map.Modal_CloudSaveFound.gameObject, "Event_ButtonPress_KeepLocalSave");
        Tap(Map.Modal_CloudSaveUploadChoice.gameObject, "Event_ButtonPress_Upload");
        Tap("Modal_2Button", "Event_Button1");
        // Three frames are run after confirming the upload, before the asserts.
        PlayerLoop.RunFrames(3);
        Assert.True(Cloud.isCloudSyncActive && Hud.Container_Connected.activeSelf);
        AssertBackendHoldsTheSaveFolder();
        // After the upload, the backend's metadata carries the running app's version.
        Assert.Equal(AppSettings.version, GGCloudSaveUtilities.Deserialize<GGSaveMetaData>(BackendStore.Load().players["alice"].playerData["save_metadata"]).appVersion);
    }
}
