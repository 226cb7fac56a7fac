/*
 * Plays the board through simulated pointer input and checks merges, score, taps, camera panning
 * and the glass-case offer. StartIn loads a level straight from a fresh install with the scroll
 * lock on. Drag turns cell coordinates into screen points through Screen and holds the mouse down
 * across eleven frames. It sends the mouse messages to whatever occupied the start cell. Put
 * places objects directly, At reads back the prefab name in a cell or null, and Reenter leaves a
 * level and loads it again, running a hook while on the map.
 */
using System.Linq;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services;
using BrataRen.MergeDragons;
using UnityEngine;
using Xunit;

/// <summary>Play on the board: drag and merge, score, collecting by a tap, the camera's pan, the glass case.</summary>
public class BoardPlayTests
{
    /// <summary>A new install, in a new process, in the level given.</summary>
    static void StartIn(string levelID)
    {
        GameTests.NewInstall();
        // Only the challenge-levels flag is removed here, and it is removed before Start reads the
        // settings.
        Context.GetInstance().RemoveData("mdsettingsctx", "sttg/challengelevelsenabled");
        GameTests.Start();
        // The base camp level needs the camp opened before it can be loaded.
        if (levelID == SaveData_Monster.k_baseCampLevelID) GameTests.OpenCamp();
        Game.Instance.LoadLevel(levelID);
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
        // The lock is on so that drags over empty board leave the camera still; the camera test
        // turns it off.
        Game.Instance.ScrollLockActive = true;
    }

    static Vector3 Screen(int x, int y)
    {
        // Aims at the cell's centre: cell (2,4) becomes world point (2.5, 4.5) times k_cellSize,
        // which the camera then projects to screen space.
        return CameraManager.Camera.WorldToScreenPoint(new Vector3((x + 0.5f) * Board.k_cellSize, (y + 0.5f) * Board.k_cellSize, 0f));
    }

    /// <summary>A finger's drag as run/ delivers it: pressed on what stands in the first cell (or on empty board), moved to the second over ten frames, lifted.</summary>
    internal static void Drag(int fromX, int fromY, int toX, int toY)
    {
        // The occupant is null for an empty cell, and that drag then presses on empty board.
        Drag(Singleton<Board>.Instance.GetCell(fromX, fromY).Meta.Occupant, Screen(fromX, fromY), Screen(toX, toY));
    }

    internal static void Drag(DrawnObject pressed, Vector3 start, Vector3 end)
    {
        // The press takes one frame, then ten moves follow; step i is at i/10 of the way, so i=5
        // is halfway and i=10 lands exactly on the end point.
        Input.SetMouse(start, true);
        pressed?.SendMessage("OnMouseDown");
        PlayerLoop.RunFrame();
        for (int i = 1; i <= 10; i++)
        {
            Input.SetMouse(start + (end - start) * (i / 10f), true);
            PlayerLoop.RunFrame();
        }
        Input.SetMouse(end, false);
        // The release sends both up messages, so a drag that ends where it began also acts as a
        // tap.
        pressed?.SendMessage("OnMouseUp");
        pressed?.SendMessage("OnMouseUpAsButton");
        // Sixty frames let merges, spawns and animations finish before any assert.
        PlayerLoop.RunFrames(60);
    }

    static string At(int x, int y)
    {
        DrawnObject occupant = Singleton<Board>.Instance.GetCell(x, y).Meta.Occupant;
        // An occupant that is dying counts as an empty cell.
        return occupant == null || occupant.IsDying() ? null : occupant.Definition.PrefabName;
    }

    static DrawnObject Put(string prefabName, int x, int y)
    {
        return DrawnObject.Create(PrefabDB.GetPrefab(prefabName), Singleton<Board>.Instance.GetCell(x, y).Meta, 0f);
    }

    [Fact]
    public void DraggingAFlowerToTwoAlikeMergesThemTheMadeFlowerWinsTheLevelAndItsScoreIsKept()
    {
        StartIn("Level_Meadow_1");
        // A level left and continued keeps its score.
        foreach (var cell in new[] { (0, 4), (1, 4), (3, 4) })
            Put("Stone_1_Root", cell.Item1, cell.Item2);
        // With stones at (0,4), (1,4) and (3,4), dropping the one from (3,4) onto (2,4) lines up
        // three alike and they merge.
        Drag(3, 4, 2, 4);
        int kept = Game.Instance.CurrentLevel.Score;
        Assert.True(kept > 0);
        Reenter(() => { });
        Assert.Equal(kept, Game.Instance.CurrentLevel.Score);
        // The second merge happens after the reload.
        Drag(3, 0, 2, 0);

        // A flower made for the first time leaves a glass case where a merged one stood.
        Assert.Equal(new string[] { null, "Life_Flower_2_Root", null }, new[] { At(0, 0), At(2, 0), At(3, 0) });
        Level level = Game.Instance.CurrentLevel;
        Assert.Equal(LevelStateID.Complete, level.State);
        // Either of the two score gains is accepted.
        Assert.Contains(level.Score - kept, new[] { 18, 36 });
        Assert.Equal(level.Score, level.Data.HighScore);
        Assert.Equal(level.Score.ToString(), Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore.text);
        // Only one merge is counted, although two happened with a reload between them.
        Assert.Equal(1, LevelUtils.Stats.mergeCount);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void ADropOnATakenCellOrOffTheBoardGoesBack_FourAlikeMergeThree_FiveMakeTwo_TheTopOfAChainStays()
    {
        StartIn("Level_Grasslands_3");
        Put("Stone_1_Root", 4, 4);
        // One drop lands on a taken cell and the other on (9,9); the coins go back to (3,0) both
        // times, and both drops count as moves.
        Drag(3, 0, 4, 4);
        Drag(3, 0, 9, 9);
        Assert.Equal("Coins_1_Root", At(3, 0));
        Assert.Equal(2, LevelUtils.Stats.movesCount);

        Put("Coins_1_Root", 2, 1);
        // The placed coin makes four alike; three merge into one Coins_2, and exactly one Coins_1
        // is left among the three cells.
        Drag(3, 0, 2, 0);
        Assert.Equal("Coins_2_Root", At(2, 0));
        Assert.Single(new[] { At(0, 0), At(1, 0), At(2, 1) }, c => c == "Coins_1_Root");

        foreach (var cell in new[] { (0, 5), (1, 5), (3, 5), (0, 6), (1, 6) })
            Put("Life_Flower_2_Root", cell.Item1, cell.Item2);
        int score = Game.Instance.CurrentLevel.Score;
        // Five alike flowers make two of the next level, and the score gain must be 52 or 104.
        Drag(3, 5, 2, 5);
        Assert.Equal(2, DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions["Life_Flower_3_Root"]].Count);
        Assert.Contains(Game.Instance.CurrentLevel.Score - score, new[] { 52, 104 });

        foreach (var cell in new[] { (4, 1), (5, 1), (6, 3) })
            Put("Life_Flower_3_Root", cell.Item1, cell.Item2);
        // Three Life_Flower_3 in a row stay as they are, because that object is the top of its
        // chain.
        Drag(6, 3, 6, 1);
        Assert.Equal(new[] { "Life_Flower_3_Root", "Life_Flower_3_Root", "Life_Flower_3_Root" }, new[] { At(4, 1), At(5, 1), At(6, 1) });
    }

    [Fact]
    public void ATapCollectsCoinsUpToTheCapHatchesAnEgg_AndADeadObjectDoesNothing()
    {
        StartIn("Level_Home");
        // A drag that starts and ends on the same cell is a tap; on a new install this coin tap
        // leaves exactly 20 coins.
        Drag(5, 0, 5, 0);
        Assert.Equal(20, Currencies.GetCurrencyAmount(CurrencyID.Coins));
        Assert.Null(At(5, 0));

        // Putting the balance five below the cap shows that a tap fills only up to the cap.
        Currencies.CurrencyAmounts[CurrencyID.Coins] = Currencies.CurrencyCaps[CurrencyID.Coins] - 5;
        Drag(7, 0, 7, 0);
        Assert.Equal(Currencies.CurrencyCaps[CurrencyID.Coins], Currencies.GetCurrencyAmount(CurrencyID.Coins));
        Drag(9, 0, 9, 0);
        // At the cap, the coin object stays on the board.
        Assert.Equal("Coins_2_Root", At(9, 0));

        Drag(0, 0, 0, 0);
        // Tapping the egg hatches it into a Monster.
        Assert.Equal("Dragon_Grass_1_Root", At(0, 0));
        Assert.IsType<Monster>(Singleton<Board>.Instance.GetCell(0, 0).Meta.Occupant);

        // Un-healing the cell leaves its object dead, so a tap on it has no effect.
        Singleton<Board>.Instance.GetCell(5, 2).Healed = false;
        Drag(5, 2, 5, 2);
        Assert.Equal("Coins_2_Root", At(5, 2));
    }

    [Fact]
    public void ADragOnEmptyBoardPansTheCameraOnlyWithTheScrollLockOff()
    {
        StartIn("Level_Meadow_1");
        Transform camera = CameraManager.Camera.transform;
        Drag(4, 4, 2, 4);
        Assert.Equal(0f, camera.position.x);

        Game.Instance.ScrollLockActive = false;
        Drag(4, 4, 2, 4);
        // Dragging two cells toward lower x moves the camera to +2 cells in x, within three
        // decimal places.
        Assert.Equal(2f * Board.k_cellSize, camera.position.x, 3);
        Drag(3, 0, 2, 0);
        // A drag that starts on an object does not pan the camera.
        Assert.Equal(2f * Board.k_cellSize, camera.position.x, 3);
    }

    [Fact]
    public void AnObjectMadeForTheFirstTimeLeavesAGlassCase_ItsOfferOutlastsAReload_ItsBoughtDragonStaysInTheCamp()
    {
        StartIn("Level_Home");
        MatchObjectDefinition dragon = MatchObjectDefinition.Definitions["Dragon_Crimson_2_Root"];
        // The dragon is marked undiscovered so that making it counts as a first-time discovery and
        // leaves a glass case.
        dragon.m_discoveryState = DiscoveryItemStateID.Undiscovered;
        Drag(8, 6, 8, 7);
        DrawnObject glassCase = DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions["ProgressionDupe_1x1"]].Single();
        string timer = GGProgressionDupeController.Instance.GetTimerId(glassCase);
        // The case's cell is kept so it can be tapped again after the reload.
        Cell at = glassCase.m_metaCell.Anchor;

        // Left, and the offer's timer gone as after a restart: the saved case keeps its item and time.
        Reenter(() => GGServices.GetTimerManager().RemoveTimer(timer));
        var offer = Singleton<InLevel_UIEventHandler>.Instance.Modal_ProgressionDupeOffer;
        Drag(at.X, at.Y, at.X, at.Y);
        Assert.True(offer.gameObject.activeSelf);
        Assert.Equal(dragon.Name + " (Level 2)", offer.itemName.text);
        // Whatever RemoveTimer left behind, the offer's timer after re-entry has between 290 and
        // 300 seconds left.
        Assert.InRange(GGServices.GetTimerManager().GetTimer(timer).RemainingTime, 290, 300);
        offer.Hide();
        Assert.False(offer.gameObject.activeSelf);

        GGServices.GetTimerManager().StartTimer(timer, 0);
        // With its timer ended, tapping the case no longer opens the offer.
        Drag(at.X, at.Y, at.X, at.Y);
        Assert.False(offer.gameObject.activeSelf);

        GGServices.GetTimerManager().StartTimer(timer, 60);
        // Exactly the dupe's gem cost is credited before buying.
        Currencies.Credit(CurrencyID.Premium, dragon.DupeCostGems);
        Drag(at.X, at.Y, at.X, at.Y);
        offer.OnPurchase();
        Drag(at.X, at.Y, at.X, at.Y);
        // Three of the dragon are present after the purchase, and three remain after a reload.
        Assert.Equal(3, DrawnObject.DrawnObjectLists[dragon].Count);
        Reenter(() => { });
        Assert.Equal(3, DrawnObject.DrawnObjectLists[dragon].Count);
    }

    /// <summary>Back to the map, then into the same level again.</summary>
    static void Reenter(System.Action onMap)
    {
        // The level ID is read before leaving, while CurrentLevel still refers to this level.
        string levelID = Game.Instance.CurrentLevel.ID;
        Game.Instance.Request_LoadWorldMap();
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);
        onMap();
        Game.Instance.LoadLevel(levelID);
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
    }
}
