using System;
using System.IO;
using System.Linq;
using BrataRen.MergeDragons;
using UnityEngine;
using Xunit;

/// <summary>The game started as run/ starts it: a GameObject with Game, then frames.</summary>
public class GameTests
{
#pragma warning disable xUnit1013
    /// <summary>A fresh data folder: a new install.</summary>
    public static string NewInstall()
    {
        string dir = Path.Combine(Path.GetTempPath(), "md-game-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        System.Environment.SetEnvironmentVariable("MD_DATA_DIR", dir);
        // A new process has no rewards waiting to go home in memory; a new device has sent no analytics this hour.
        SaveLoad.TakeBringHomeItems();
        ((System.Collections.Generic.Queue<DateTime>)typeof(UnityEngine.Analytics.Analytics).GetField("s_sent",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        return dir;
    }

    /// <summary>Starts the program over the data folder and runs frames until the world map shows.</summary>
    public static void Start()
    {
        PlayerLoop.Reset();
        // A new process starts without the level records and the tips shown of the last one.
        LevelDataManager.LevelData.Clear();
        TomeTip.TipsShownBefore.Clear();
        new GameObject("Game").AddComponent<Game>();
        RunUntil(() => Game.GameState == GameStateID.WorldMap && Application.loadedLevelName == "Scene_WorldMap");
    }

    /// <summary>Ends the program as the player does.</summary>
    public static void Quit()
    {
        PlayerLoop.Quit();
        PlayerLoop.Reset();
    }

    public static void RunUntil(Func<bool> condition, int maxFrames = 1200)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
            PlayerLoop.RunFrame();
        Assert.True(condition(), "not reached; exceptions: " + string.Join("; ", PlayerLoop.Exceptions.Select(e => e.Message)));
    }

    /// <summary>A tap, as run/ delivers it (a disabled button takes none), then a frame.</summary>
    public static void Tap(GameObject target, string handler, string arg = null)
    {
        UICamera.Tap(target, handler, arg);
        PlayerLoop.RunFrame();
    }

    public static void Tap(string objectName, string handler, string arg = null)
    {
        Tap(Find(objectName), handler, arg);
    }

    /// <summary>The first active object of that name, in the order the objects were made.</summary>
    public static GameObject Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
    }

    /// <summary>
    /// Before the camp is entered: the level that opens it (Grasslands 2) marked won in its record, and the map shown
    /// again with the camp's marker, as after that win.
    /// </summary>
    public static void OpenCamp()
    {
        LevelData opener = LevelDataManager.LevelData[Component_NGUI_ToUnlockCamp.k_levelIDThatUnlocksCamp];
        if (opener.EverCompleted) return;
        opener.EverCompleted = true;
        Game.Instance.Request_LoadWorldMap();
        RunUntil(() => Game.GameState == GameStateID.WorldMap && Find(SaveData_Monster.k_baseCampLevelID) != null);
    }
#pragma warning restore xUnit1013

    [Fact]
    public void StartLoadsEveryTableAndShowsTheWorldMap_ASecondStartLoadsTheSave()
    {
        NewInstall();
        Start();

        Assert.Empty(PlayerLoop.Exceptions);
        Assert.NotEmpty(MatchObjectDefinition.Definitions);
        Assert.NotEmpty(LevelDataManager.LevelData);
        Assert.NotEmpty(Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag);
        Assert.NotEmpty(Component_NGUI_BuildMenu.MenuItemDefinitions);
        Assert.Contains(Singleton<WorldMapManager>.Instance.WorldMapLocations, l => l.m_levelID == "Level_Grasslands_1");
        Assert.Contains(Singleton<WorldMapManager>.Instance.WorldMapLocations, l => l.m_levelID == "Level_Home");

        int coins = Currencies.GetCurrencyAmount(CurrencyID.Coins);
        Currencies.Credit(CurrencyID.Coins, 7);
        SaveLoad.SavePlayerData();
        Quit();

        Currencies.CurrencyAmounts.Clear();
        Start();
        Assert.Equal(coins + 7, Currencies.GetCurrencyAmount(CurrencyID.Coins));
    }
}
