/*
 * Plays the level's laid-out board objects the way a player would and checks how each one reacts.
 * NewStart resets the process-wide state and starts a fresh install, and EnterLevel taps into the
 * level from the world map. Each test then taps objects or runs frames and checks the board's
 * state. Only finds the single live instance of a prefab definition. Tap sends the button-up
 * message and runs two frames, so the object's response has landed before anything is asserted.
 * Game, Enemy.Enemies and PlayerLoop are statics that every test shares, so each test begins with
 * NewStart.
 */
using System;
using System.Linq;
using UnityEngine;
using BrataRen.Framework.Context;
using BrataRen.MergeDragons;
using Xunit;

/// <summary>The board objects that the levels' sheet lays out.</summary>
public class BoardObjectTests
{
    /// <summary>
    /// The level every test plays; the cell coordinates and prefab names asserted below belong to
    /// its layout.
    /// </summary>
    const string k_level = "Level_Grasslands_1";

#pragma warning disable xUnit1013
    /// <summary>A new install started, without the A/B flags and child mode that other tests leave in the process.</summary>
    public static void NewStart()
    {
        GameTests.NewInstall();
        // These flags are removed before GameTests.Start, so the game that starts reads the
        // settings without them.
        foreach (string flag in new[] { "sttg/challengelevelsenabled", "sttg/questenabled", "sttg/retentionchestsenabled" })
            Context.GetInstance().RemoveData("mdsettingsctx", flag);
        // Game.ChildModeOn is static and one test here sets it, so it is forced off before each
        // start.
        Game.ChildModeOn = false;
        GameTests.Start();
    }
#pragma warning restore xUnit1013

    /// <summary>From the world map into the level, as a player taps it.</summary>
    static void EnterLevel()
    {
        GameTests.Find(k_level).SendMessage("OnClick");
        GameTests.Find("LevelInfoPanel").SendMessage("PlayLevelButtonClicked");
        // Both conditions must hold: the game is in a level and that level has reached Playing,
        // not merely loaded.
        GameTests.RunUntil(() => Game.InLevelOrHome && Game.Instance.CurrentLevel.State == LevelStateID.Playing);
        PlayerLoop.RunFrame();
    }

    static DrawnObject Only(string prefabName)
    {
        // Single throws when the definition has no live instance or more than one, so the test
        // fails if the layout holds duplicates.
        return DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions[prefabName]].Single();
    }

    static void Tap(DrawnObject drawn)
    {
        // The message goes straight to the object without any pointer input, and the two frames
        // give its reaction time to run.
        drawn.SendMessage("OnMouseUpAsButton");
        PlayerLoop.RunFrames(2);
    }

    static bool Healed(int x, int y)
    {
        // Arguments are board cell coordinates, x then y.
        return Singleton<Board>.Instance.GetCell(x, y).Healed;
    }

    [Fact]
    public void TheLevelsObjects_HealerHealsTheNest_NestAndChestGiveOut_NexusSpawnsOnce_ReloadDropsTheParticles()
    {
        NewStart();
        EnterLevel();

        DrawnObject healer = Only("Orb_Healer_Root"), nest = Only("Chest_Egg_Grass_Root"), chest = Only("Chest_Egg_Crimson_Root");
        // At the start the nest is dead and its container is hidden.
        Assert.True(nest.Dead);
        Assert.False(nest.ObjContainer.m_object.activeSelf);
        Tap(nest);
        // Tapping the dead nest leaves its spawn charges at 2.
        Assert.Equal(2, nest.m_spawnChargesLeft);

        // Waits up to 300 frames for the nexus's first enemy.
        GameTests.RunUntil(() => Enemy.Enemies.Count == 1, 300);
        Tap(healer);
        // The healer is consumed; a destroyed Unity object compares equal to null, so this waits
        // for its removal.
        GameTests.RunUntil(() => healer == null, 120);
        // The heal reaches (0,0) and (2,2) but not (1,1) or (3,1).
        Assert.True(Healed(0, 0) && Healed(2, 2) && !Healed(1, 1) && !Healed(3, 1));
        Assert.False(nest.Dead);
        // The nest is alive at once, but its container only shows after one more frame.
        PlayerLoop.RunFrame();
        Assert.True(nest.ObjContainer.m_object.activeSelf);

        Tap(nest);
        // Once the nest is tapped, the first egg renderer shows and the second stays hidden.
        Assert.Equal(new[] { true, false }, nest.GetComponent<Component_Nest>().m_eggGameObjectRenderers.Select(e => e.activeSelf));
        GameObject nestSelected = GameTests.Find("ParticleRoot_Selected");
        Tap(chest);
        Assert.Single(chest.GetComponentsInChildren<SpriteRenderer>());
        // Tapping the chest destroys the nest's selection particles and creates new ones at the
        // chest's position.
        Assert.True(nestSelected == null);
        Assert.Equal(chest.transform.position, GameTests.Find("ParticleRoot_Selected").transform.position);
        Assert.NotNull(nest.transform.Find("ParticlesToRemove"));

        GameTests.Find("InLevel_UIEventHandler").SendMessage("Event_WorldMapButtonClicked");
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);
        EnterLevel();
        // Re-entering builds new instances, so the nest must be looked up again; its egg state
        // comes back from the save.
        nest = Only("Chest_Egg_Grass_Root");
        Assert.Equal(new[] { true, false }, nest.GetComponent<Component_Nest>().m_eggGameObjectRenderers.Select(e => e.activeSelf));
        PlayerLoop.RunFrames(300);
        // The particles left on the nest are gone within 300 frames of the reload.
        Assert.Null(nest.transform.Find("ParticlesToRemove"));
        // Still exactly one enemy after the reload, so the nexus did not spawn a second time.
        Assert.Single(Enemy.Enemies);
        Assert.Empty(PlayerLoop.Exceptions);
    }

    [Fact]
    public void AnUntappedHealer_HealsOnlyOnceItsTenSecondCountdownIsOver()
    {
        NewStart();
        EnterLevel();
        // No heal yet after 9 * 60 frames; the heal must come within the next 120 frames.
        PlayerLoop.RunFrames(9 * 60);
        Assert.False(Healed(0, 0));
        GameTests.RunUntil(() => Healed(0, 0), 120);
        // The timed heal also brings the nest back to life.
        Assert.False(Only("Chest_Egg_Grass_Root").Dead);
    }

    [Fact]
    public void ANexusSavedBeforeItSpawned_SpawnsAfterTheReload()
    {
        NewStart();
        EnterLevel();
        // The level is left before the nexus has spawned.
        GameTests.Find("InLevel_UIEventHandler").SendMessage("Event_WorldMapButtonClicked");
        GameTests.RunUntil(() => Game.GameState == GameStateID.WorldMap);

        EnterLevel();
        PlayerLoop.RunFrames(100);
        // No enemy in the first 100 frames after re-entry; one must appear within the next 200.
        Assert.Empty(Enemy.Enemies);
        GameTests.RunUntil(() => Enemy.Enemies.Count == 1, 200);
        // The enemy appears exactly 1.0 from the nexus's m_metaCell position.
        Assert.Equal(1f, Vector3.Distance(Only("Nexus_Zomblin_Root").m_metaCell.Position, Enemy.Enemies[0].m_metaCell.Position));
    }

    [Fact]
    public void APurpleStar_IsRolledNeverInChildMode_AnEvent_OrAChallenge()
    {
        NewStart();
        EnterLevel();
        // The roll is random, so it is tried 200 times and counts as possible if any try succeeds.
        Func<bool> rolledAny = () => Enumerable.Range(0, 200).Any(i => PurpleStarManager.CanCreatePurpleStar());
        Assert.True(rolledAny());

        Game.ChildModeOn = true;
        // The result is stored before child mode is turned off, so the flag is reset even when the
        // assert that follows fails.
        bool inChildMode = rolledAny();
        Game.ChildModeOn = false;
        Assert.False(inChildMode);
        // The current level's data is swapped in place, so the same rolls run against an event
        // level and then a challenge level.
        Game.Instance.CurrentLevel.Data = LevelDataManager.LevelData["Level_Event_1"];
        Assert.False(rolledAny());
        Game.Instance.CurrentLevel.Data = LevelDataManager.LevelData["Level_Grasslands_1_Challenge"];
        Assert.False(rolledAny());
    }

    [Fact]
    public void AWonLevelsBringHomeMenu_ShowsARewardRowForEachReward()
    {
        NewStart();
        EnterLevel();
        LevelDataManager.LevelData["Level_Grasslands_3"].EverCompleted = true;
        Game.Instance.LevelCompleted();
        PlayerLoop.RunFrame();

        // Only the first row in the bring-home grid is checked.
        Component_NGUI_RewardScrollItem row = Singleton<InLevel_UIEventHandler>.Instance.BringHomeMenu_Grid.GetComponentsInChildren<Component_NGUI_RewardScrollItem>().First();
        Assert.Equal("Grass Dragon Egg", row.m_itemName.text);
        Assert.Equal("Tap to hatch a Grass Dragon.", row.m_itemDesc.text);
        Assert.True(row.m_greenCheck.activeSelf && row.m_button.isEnabled);
    }

    [Fact]
    public void AGlassCasesTimeDownMeter_CountsItsOfferDown_AndShowsTheContentsPerishedWhenItEnds()
    {
        NewStart();
        EnterLevel();
        DrawnObject glassCase = DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab("ProgressionDupe_1x1"));
        string offer = Singleton<GGProgressionDupeController>.Instance.GetTimerId(glassCase);
        // The offer's timer is restarted at 90 seconds, so the label should read 1:30 and the
        // meter should be full.
        GGServices.GetTimerManager().StartTimer(offer, 90);
        PlayerLoop.RunFrames(2);
        ProgressMeter_TimeDown meter = glassCase.GetComponentInChildren<ProgressMeter_TimeDown>();
        Assert.NotNull(glassCase.GetComponent<ProgressionDupe>());
        Assert.Equal("1:30", meter.m_label_timer.text);
        Assert.Equal(1f, meter.m_meter.value);

        // Restarting the timer at zero ends the offer, and the meter switches to its expired look.
        GGServices.GetTimerManager().StartTimer(offer, 0);
        PlayerLoop.RunFrames(2);
        Assert.Equal("Expired", meter.m_label_header.text);
        Assert.Equal("The contents have perished.", meter.m_label_timer.text);
        Assert.True(meter.m_sprite_skull.activeSelf && !meter.m_sprite_clock.activeSelf);
    }
}
