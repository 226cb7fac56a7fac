using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The level or camp being played: its row of level data, its state, and its board, which Load
/// makes at the size the row gives and fills from the level's save file. Each level that saves
/// has one save file (and a backup), named after its ID.
/// </summary>
public class Level
{
    public LevelData    Data;
    public LevelStateID State = LevelStateID.Loading;

    /// <summary>
    /// Whatever pauses the level while it is open, such as a modal; the level runs while none is.
    /// </summary>
    public List<object> ActivePausers = new List<object>();

    /// <summary>
    /// Set once the rewards of a won level are kept, after which the level is no longer saved.
    /// </summary>
    public bool RewardsSavedToFile;

    /// <summary>
    /// Points of the merges made in this visit; a win keeps the best in the level's data, and a
    /// camp adds them to its running score.
    /// </summary>
    public int Score;

    // The points for making an object at the bottom of its chain.
    const int k_pointsPerObjectMade = 10;

    float m_timePlayed;

    public string ID { get { return Data.LevelID; } }

    public string SaveFileName       { get { return GetSaveFileName( ID ); } }
    public string BackupSaveFileName { get { return GetBackupSaveFileName( ID ); } }

    static string GetSaveFileName( string levelID )       { return levelID + ".txt"; }
    static string GetBackupSaveFileName( string levelID ) { return levelID + "_BACKUP.txt"; }

    /// <summary>
    /// A save, or its backup, is there for the level.
    /// </summary>
    public static bool LevelSaveFileExists( string levelID )
    {
        return ES2.Exists( SaveLoad.SavePath( GetSaveFileName( levelID ) ) ) || ES2.Exists( SaveLoad.SavePath( GetBackupSaveFileName( levelID ) ) );
    }

    /// <summary>
    /// The level's save, or its backup when the save is missing or cannot be read; null when
    /// neither can be had.
    /// </summary>
    public static SaveData_Level LoadSaveFileWithID( string levelID )
    {
        foreach( string fileName in new[] { SaveLoad.SavePath( GetSaveFileName( levelID ) ), SaveLoad.SavePath( GetBackupSaveFileName( levelID ) ) } ) {
            if( !ES2.Exists( fileName ) ) { continue; }
            try {
                using( ES2Reader reader = ES2Reader.Create( fileName ) ) { return new SaveData_Level( reader ); }
            } catch( Exception e ) {
                GuiManager.ErrorMessage( e, "Could not read the save file " + fileName );
            }
        }
        return null;
    }

    public static void DeleteSaveFileAndBackup( string levelID )
    {
        SaveLoad.DeleteFile( GetSaveFileName( levelID ) );
        SaveLoad.DeleteFile( GetBackupSaveFileName( levelID ) );
    }

    /// <summary>
    /// Makes the level the current one and sets it up: the board (healed in a camp, dead in a
    /// level), the goals, what its save holds (without one, the objects its scene laid out), the
    /// owned dragons that are in it and, in a camp, the rewards brought home. Null, with no current
    /// level, when that fails.
    /// </summary>
    public static Level Load( string levelID )
    {
        LevelData data = LevelDataManager.LevelData[levelID];
        if( data == null ) { return null; }

        Level level = new Level();
        level.Data = data;
        Game.Instance.CurrentLevel = level;
        try {
            Singleton<Board>.Instance.Init( data.BoardWidth, data.BoardHeight, data.IsAHomeArea );
            Singleton<Board>.Instance.m_fogMap.CreateFogAreas( levelID );
            GoalManager.CreateGoalsForLevel( data );

            SaveData_Level save = data.Saves ? LoadSaveFileWithID( levelID ) : null;
            if( save != null ) { level.LoadFromSaveData( save ); }
            else               { PlaceLevelObjects( levelID ); }
            GoalManager.LayOutGoalButtons( data );
            Component_NGUI_LevelLootWorldButton.ClearLevelLootCount();

            foreach( SaveData_DrawnObject monsterData in OwnedMonsterManager.GetMonstersWithCurrentLevel( levelID ) ) {
                DrawnObject.CreateFromSaveData( monsterData );
            }
            // The camp takes the rewards waiting to go home onto its board; one with no free cell
            // waits for the next visit.
            if( data.IsAHomeArea ) {
                foreach( string prefabName in SaveLoad.TakeBringHomeItems() ) {
                    if( DrawnObject.CreateInFreeCell( PrefabDB.GetPrefab( prefabName ) ) == null ) { SaveLoad.AddItemToSavedBringHomeRewards( prefabName ); }
                }
            }
            return level;
        } catch( Exception e ) {
            GuiManager.ErrorMessage( e, "Could not load level " + levelID );
            Game.Instance.CurrentLevel = null;
            return null;
        }
    }

    /// <summary>
    /// The objects the level's scene laid out, from the level objects sheet: each in its cell, a
    /// spawn nexus told the enemy it spawns, and immune to death where the sheet says so, so that
    /// it works on dead land.
    /// </summary>
    static void PlaceLevelObjects( string levelID )
    {
        foreach( ExcelRow row in new ExcelTextDatabase( "_Data_Level Objects", "Level Objects" ).Rows ) {
            if( (string)row["Level ID"] != levelID ) { continue; }

            DrawnObject drawn = DrawnObject.Create( PrefabDB.GetPrefab( row["Prefab"] ), Singleton<Board>.Instance.GetCell( row["Cell X"], row["Cell Y"] ).Meta, 0f );
            if( drawn == null ) { continue; }
            drawn.MakeImmuneToDeathOnCreation = row["Immune To Death"];
            EnemySpawnNexus nexus = drawn.GetComponent<EnemySpawnNexus>();
            if( nexus != null ) { nexus.InitZomblinType_NoPositionChange( row["Enemy"] ); }
        }
    }

    public void LoadComplete_StartPlaying()
    {
        Singleton<InLevel_UIEventHandler>.Instance.ScrollLockButton.Init_LevelLoaded();
        SetState( LevelStateID.Playing );
        // The discovery button waits for play to start.
        Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
    }

    /// <summary>
    /// Shows the level's start tip, the tome tip named "Tip_" and the level ID, if the tome tips
    /// have one not yet shown and the tutorial is on. True when it shows, so that the caller waits
    /// for it. There is no level music to start: the music plays throughout.
    /// </summary>
    public bool ShowLevelStartTipAndStartMusic()
    {
        GameTipTypeID tipID;
        if( !Enum.TryParse( "Tip_" + ID, out tipID ) || !TomeTip.Tips.ContainsKey( tipID ) ) { return false; }
        if( !Game.TutorialOn || TomeTip.TipsShownBefore.Contains( TomeTip.Tips[tipID].m_guid ) ) { return false; }

        TomeTip.ShowGameTip( tipID );
        return true;
    }

    /// <summary>
    /// The level runs while it is being played and nothing pauses it.
    /// </summary>
    public bool ShouldSimulateLevel()
    {
        return State == LevelStateID.Playing && ActivePausers.Count == 0;
    }

    public void Update()
    {
        MasterObjectMover.Instance.Update( Time.deltaTime );
        if( ShouldSimulateLevel() ) { m_timePlayed += Time.deltaTime; }

        // The shop and build buttons' pips count what can be bought now.
        Component_NGUI_ShopMenu.RefreshShopCountButtonAndPips();
        Component_NGUI_BuildMenu.RefreshBuildCountButtonAndPips();
    }

    /// <summary>
    /// Scores a merge that made count of the object, by Game's merge-points rules: each scores
    /// k_pointsPerObjectMade, times a multiplier that grows by
    /// k_additionalMultiplierPerChainDepthForCreationPoints for each step up its chain, and the
    /// merge scores double by a chance of k_chanceForBonusPointsOnMatch, raised by
    /// k_chanceIncreasePerChainDepth for each step. A level 3 object scores 26, or 52 with the bonus.
    /// The points show over the merge.
    /// </summary>
    public void ScoreMerge( MatchObjectDefinition made, int count, DrawnObject at )
    {
        int depth = Mathf.Max( 0, made.ItemLevel - 1 );
        int points = count * Mathf.RoundToInt( k_pointsPerObjectMade * ( 1f + Game.k_additionalMultiplierPerChainDepthForCreationPoints * depth ) );
        if( UnityEngine.Random.value < Game.k_chanceForBonusPointsOnMatch * ( 1f + Game.k_chanceIncreasePerChainDepth * depth ) ) { points *= 2; }

        Score += points;
        if( Data.IsAHomeArea ) {
            if( Data.HomeStats == null ) { Data.HomeStats = new SaveData_HomeStats(); }
            Data.HomeStats.m_runningScore += points;
        }
        FloatingText.CreateInfoText( "+" + points, InfoTextColorID.Green, at );
    }

    /// <summary>
    /// A win is recorded in the level's data (times won, stars, best time) and the win screen
    /// follows; a defeat shows the defeat headline. A level that ends takes down a challenge's
    /// time-up banner.
    /// </summary>
    public void SetState( LevelStateID state )
    {
        State = state;
        if( state != LevelStateID.Playing ) { Singleton<InLevel_UIEventHandler>.Instance.TimeUpBanner.SetActive( false ); }
        if( state == LevelStateID.Complete ) {
            RecordWin();
            Singleton<InLevel_UIEventHandler>.Instance.HideNonLevelWinUI();
            InLevel_UIEventHandler.SetUpBringHomeMenuState();
        } else if( state == LevelStateID.Defeat ) {
            Singleton<InLevel_UIEventHandler>.Instance.Headline_Defeat.SetActive( true );
        }
    }

    void RecordWin()
    {
        if( !Data.EverCompleted ) { Game.Instance.m_levelIDJustCompletedForFirstTime = ID; }
        if( !Data.EverCompleted ) { UnityCustomEventSender.MatchDragons_LevelWon_FirstTime( ID ); }
        Data.BestTime = Data.EverCompleted ? Mathf.Min( Data.BestTime, m_timePlayed ) : m_timePlayed;
        Data.EverCompleted = true;
        Data.TimesWon++;
        Data.TimesExitedWithoutEnd = 0;
        Data.MaxStarsAchieved = Mathf.Max( Data.MaxStarsAchieved, Data.GoalsCompleteInAllChains );
        Data.HighScore = Mathf.Max( Data.HighScore, Score );
        Game.Instance.m_levelJustWon = ID;
        LevelDataManager.SaveFileJustUpdated();
    }

    /// <summary>
    /// The rewards are kept, so the won level's save goes when the player leaves. The win screen
    /// shows the stars earned and the button back to the world map.
    /// </summary>
    public void BringHomeMenuDone()
    {
        RewardsSavedToFile = true;
        Game.Instance.DeleteCurrentLevel = Data.Saves;

        InLevel_UIEventHandler ui = Singleton<InLevel_UIEventHandler>.Instance;
        int stars = Data.GoalsCompleteInAllChains;
        ui.Headline_LevelCompleteBanner.SetActive( true );
        ui.Win_Star_Container.SetActive( true );
        ui.Win_Star1_Full.SetActive( stars >= 1 );
        ui.Win_Star2_Full.SetActive( stars >= 2 );
        ui.Win_Star3_Full.SetActive( stars >= 3 );
        ui.Win_Label_YourTime.text = Timer.GetDisplayString( m_timePlayed );
        ui.Win_Label_YourScore.text = Globals.FormatWithCommas( Score );
        ui.Win_Label_HighScore.text = Globals.FormatWithCommas( Data.HighScore );
        ui.Obj_NormalLevel_ExitButton.SetActive( true );
        Debug.Log( "Level complete: " + stars + " stars | time " + ui.Win_Label_YourTime.text + " | score " + ui.Win_Label_YourScore.text + " | best " + ui.Win_Label_HighScore.text );
    }

    /// <summary>
    /// A camp's stats as the world map shows them: dragon power, land, fog, stars and its three
    /// strongest dragons.
    /// </summary>
    public void UpdateHomeStats()
    {
        if( !Data.IsAHomeArea ) { return; }
        if( Data.HomeStats == null ) { Data.HomeStats = new SaveData_HomeStats(); }

        SaveData_HomeStats stats = Data.HomeStats;
        Board board = Singleton<Board>.Instance;
        int fogged = 0;
        for( int x = 0; x < board.Width; x++ ) {
            for( int y = 0; y < board.Height; y++ ) { if( board.GetCell( x, y ).Fogged ) { fogged++; } }
        }
        stats.m_dragonPower = Monster.TotalDragonPower;
        stats.m_healedLand = board.GetHealedCellCount();
        stats.m_unhealedLand = board.Width * board.Height - stats.m_healedLand;
        stats.m_fogTilesLeft = fogged;
        stats.m_starsEarned = Data.GoalsCompleteInAllChains;

        List<Monster> strongest = new List<Monster>( Monster.Monsters );
        strongest.Sort( ( a, b ) => b.MonsterDef.DragonPower.CompareTo( a.MonsterDef.DragonPower ) );
        stats.m_bestDragon1 = strongest.Count > 0 ? strongest[0].Definition.PrefabName : string.Empty;
        stats.m_bestDragon2 = strongest.Count > 1 ? strongest[1].Definition.PrefabName : string.Empty;
        stats.m_bestDragon3 = strongest.Count > 2 ? strongest[2].Definition.PrefabName : string.Empty;
        LevelDataManager.SaveFileJustUpdated();
    }

    /// <summary>
    /// What the level's save file holds: the board's land, the objects that belong to the level
    /// (owned dragons are kept by OwnedMonsterManager instead) and the goals.
    /// </summary>
    public SaveData_Level GetSaveDataObject()
    {
        UpdateHomeStats();

        SaveData_Level data = new SaveData_Level();
        data.m_levelID = ID;
        data.m_timePlayed = m_timePlayed;
        data.m_score = Score;
        data.m_healedCells = Singleton<Board>.Instance.GetHealedCellsString();
        foreach( List<DrawnObject> drawnObjects in DrawnObject.DrawnObjectLists.Values ) {
            foreach( DrawnObject drawn in drawnObjects ) {
                Monster monster = drawn as Monster;
                bool saves = monster != null ? OwnedMonsterManager.ShouldSaveMonsterToNormalLevelFile( monster ) : drawn.ShouldSave();
                if( saves ) { data.m_drawnObjectsData.Add( drawn.GetSaveDataObject() ); }
            }
        }
        foreach( Goal goal in Data.ActiveStarGoals ) { data.m_goalsData.Add( goal.GetSaveDataObject() ); }
        foreach( Goal goal in Singleton<Board>.Instance.m_fogMap.FogGoals ) { data.m_goalsData.Add( goal.GetSaveDataObject() ); }
        return data;
    }

    void LoadFromSaveData( SaveData_Level save )
    {
        m_timePlayed = save.m_timePlayed;
        Score = save.m_score;
        Singleton<Board>.Instance.SetHealedCellsFromString( save.m_healedCells );
        foreach( SaveData_DrawnObject drawnData in save.m_drawnObjectsData ) { DrawnObject.CreateFromSaveData( drawnData ); }
        foreach( SaveData_Goal goalData in save.m_goalsData ) {
            Goal goal = Data.ActiveStarGoals.Find( g => g.m_localID == goalData.m_localID ) ?? Singleton<Board>.Instance.m_fogMap.FogGoals.Find( g => g.m_localID == goalData.m_localID );
            if( goal != null ) { goal.LoadFromSaveData( goalData ); }
        }
    }
}
