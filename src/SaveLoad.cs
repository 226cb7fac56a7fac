using System;
using System.Collections.Generic;
using System.IO;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

/// <summary>
/// Reads and writes the save files in GGSave's save folder. A file is written to its _TEMP copy
/// first; only when that is complete does the file it replaces become the _BACKUP copy and the
/// temp copy take its place, so a save cut short leaves the last good file. A file that cannot be
/// read is read from its backup instead.
/// </summary>
public static class SaveLoad
{
    /// <summary>
    /// While set, nothing is written.
    /// </summary>
    public static bool SAVE_DISABLED = false;

    // The world map file holds every level's record: wins, stars, times and a camp's stats.
    const int k_worldMapFormat = 1;

    // Rewards to take home, kept until SaveBringHomeItems adds them to the bring-home file.
    static List<string> s_pendingBringHomeRewards = new List<string>();

    #region Files
    public static string SavePath( string fileName )
    {
        return Path.Combine( GGSave.saveDirectory, fileName );
    }

    static string SuffixedFileName( string fileName, string suffix )
    {
        return Path.GetFileNameWithoutExtension( fileName ) + suffix + Path.GetExtension( fileName );
    }

    public static void WriteFile( string fileName, Action<ES2Writer> write )
    {
        if( SAVE_DISABLED ) { return; }

        string path = SavePath( fileName );
        string tempPath = SavePath( SuffixedFileName( fileName, "_TEMP" ) );
        try
        {
            using( ES2Writer writer = ES2Writer.Create( tempPath ) )
            {
                write( writer );
                writer.Save();
            }
            // A file written again unchanged, as some are twice in one save, keeps the backup it has.
            string backupPath = SavePath( SuffixedFileName( fileName, "_BACKUP" ) );
            if( File.Exists( path ) && File.Exists( backupPath ) && File.ReadAllBytes( path ).AsSpan().SequenceEqual( File.ReadAllBytes( tempPath ) ) )
            {
                File.Delete( tempPath );
                return;
            }
            if( File.Exists( path ) ) { File.Copy( path, backupPath, true ); }
            File.Move( tempPath, path, true );
        }
        catch( Exception e )
        {
            GuiManager.ErrorMessage( e, "Could not write the save file " + fileName );
        }
    }

    /// <summary>
    /// False when the file is missing, or neither it nor its backup could be read. A file that was
    /// deleted is not brought back from its backup.
    /// </summary>
    public static bool ReadFile( string fileName, Action<ES2Reader> read )
    {
        foreach( string name in new[] { fileName, SuffixedFileName( fileName, "_BACKUP" ) } )
        {
            string path = SavePath( name );
            if( !ES2.Exists( path ) ) { return false; }
            try
            {
                using( ES2Reader reader = ES2Reader.Create( path ) ) { read( reader ); }
                return true;
            }
            catch( Exception e )
            {
                GuiManager.ErrorMessage( e, "Could not read the save file " + name );
            }
        }
        return false;
    }

    public static void DeleteFile( string fileName )
    {
        string path = SavePath( fileName );
        if( ES2.Exists( path ) ) { ES2.Delete( path ); }
    }
    #endregion

    #region Player data
    /// <summary>
    /// Also writes the rewards waiting to go home, and the level records of the world map file,
    /// which change in levels and camps too, where the map itself is not saved.
    /// </summary>
    public static void SavePlayerData()
    {
        SaveBringHomeItems();

        Game game = Game.Instance;
        SaveData_PlayerData data = new SaveData_PlayerData();
        foreach( var amount in Currencies.CurrencyAmounts ) { data.m_currencyAmounts[amount.Key] = amount.Value; }
        data.m_nextEnergyTime = Currencies.s_nextEnergyTime;
        data.m_mostRecentLevelID = game.m_mostRecentLevelID;
        data.m_notificationPromptShown_1 = game.NotificationPermissionPromptShown_1;
        data.m_notificationPromptShown_2 = game.NotificationPermissionPromptShown_2;
        data.m_permaCostIncs = PermaCostIncManager.GetSaveDataObject();
        data.m_dailyQuestData = game.DailyQuestManager != null ? game.DailyQuestManager.GetSaveDataObject() : null;
        data.m_dailyPassData = DailyPass.Instance != null ? DailyPass.Instance.Data : null;
        VictoryChestManager.OnSave( data );
        GGEventManager.OnSave( data );

        WriteFile( SaveData_PlayerData.SaveFileName, data.Write );
        SaveWorldMap();
    }

    /// <summary>
    /// Null when there is no player data yet; the game then keeps the state of a new player. The
    /// level records are loaded with it. The daily quest is left to the caller, which builds the
    /// quest manager from it.
    /// </summary>
    public static SaveData_PlayerData LoadPlayerData()
    {
        LoadWorldMapData();

        SaveData_PlayerData data = null;
        if( !ReadFile( SaveData_PlayerData.SaveFileName, r => data = new SaveData_PlayerData( r ) ) ) { return null; }

        Game game = Game.Instance;
        foreach( var amount in data.m_currencyAmounts ) { Currencies.CurrencyAmounts[amount.Key] = amount.Value; }
        Currencies.s_nextEnergyTime = data.m_nextEnergyTime;
        game.m_mostRecentLevelID = data.m_mostRecentLevelID;
        game.NotificationPermissionPromptShown_1 = data.m_notificationPromptShown_1;
        game.NotificationPermissionPromptShown_2 = data.m_notificationPromptShown_2;
        PermaCostIncManager.InitFromSaveData( data.m_permaCostIncs );
        DailyPass.Instance = data.m_dailyPassData != null ? new DailyPass( data.m_dailyPassData ) : null;
        VictoryChestManager.OnLoad( data );
        GGEventManager.OnLoad( data );
        return data;
    }
    #endregion

    #region Owned dragons, tutorial, object states, settings, metrics
    public static void SaveAllOwnedMonsters()
    {
        WriteFile( OwnedMonsterManager.SaveFileName, OwnedMonsterManager.Write );
    }

    /// <summary>
    /// With no file the player owns no dragons.
    /// </summary>
    public static void LoadAllOwnedMonsters()
    {
        if( !ReadFile( OwnedMonsterManager.SaveFileName, OwnedMonsterManager.Read ) ) { OwnedMonsterManager.OwnedMonsters.Clear(); }
    }

    public static void SaveTutorial()
    {
        SaveData_Tutorial data = new SaveData_Tutorial();
        data.m_tipsShownBefore = TomeTip.TipsShownBefore;
        WriteFile( SaveData_Tutorial.SaveFileName, data.Write );
    }

    public static void Load_Tutorial()
    {
        SaveData_Tutorial data = null;
        if( ReadFile( SaveData_Tutorial.SaveFileName, r => data = new SaveData_Tutorial( r ) ) && data.m_tipsShownBefore != null )
        {
            TomeTip.TipsShownBefore = data.m_tipsShownBefore;
        }
    }

    public static void SaveObjectDefState()
    {
        SaveData_ObjectDefState data = new SaveData_ObjectDefState();
        foreach( var definition in MatchObjectDefinition.Definitions )
        {
            if( definition.Value.m_discoveryState != DiscoveryItemStateID.Undiscovered ) { data.m_discoveryStates[definition.Key] = definition.Value.m_discoveryState; }
        }
        WriteFile( SaveData_ObjectDefState.SaveFileName, data.Write );
    }

    /// <summary>
    /// Every object the file does not name is undiscovered; those just discovered wait again for
    /// their discovery card.
    /// </summary>
    public static void Load_ObjectDefState()
    {
        SaveData_ObjectDefState data = null;
        if( !ReadFile( SaveData_ObjectDefState.SaveFileName, r => data = new SaveData_ObjectDefState( r ) ) ) { return; }

        Menu_ItemsDiscovered.NewDiscoveryList.Clear();
        foreach( var definition in MatchObjectDefinition.Definitions )
        {
            DiscoveryItemStateID state;
            definition.Value.m_discoveryState = data.m_discoveryStates.TryGetValue( definition.Key, out state ) ? state : DiscoveryItemStateID.Undiscovered;
            if( state == DiscoveryItemStateID.JustDiscoveredAndUnlockable ) { Menu_ItemsDiscovered.NewDiscoveryList.Add( definition.Value ); }
        }
    }

    public static void SaveSettings()
    {
        SaveData_Settings data = new SaveData_Settings();
        data.m_soundOn = Singleton<AudioManager>.Instance.IsSoundOn;
        data.m_musicOn = Singleton<MusicManager>.Instance.IsMusicOn;
        data.m_tutorialOn = Game.TutorialOn;
        data.m_childModeOn = Game.ChildModeOn;
        data.m_tapConfirmOn = Game.TapConfirmSettingOn;
        data.m_language = LocalizationManager.CurrentLanguage;
        WriteFile( SaveData_Settings.SaveFileName, data.Write );
    }

    public static void Load_Settings()
    {
        SaveData_Settings data = null;
        if( !ReadFile( SaveData_Settings.SaveFileName, r => data = new SaveData_Settings( r ) ) ) { return; }

        Singleton<AudioManager>.Instance.SoundToggled( data.m_soundOn );
        Singleton<MusicManager>.Instance.MusicToggled( data.m_musicOn );
        Game.TutorialOn = data.m_tutorialOn;
        Game.ChildModeOn = data.m_childModeOn;
        Game.TapConfirmSettingOn = data.m_tapConfirmOn;
        if( data.m_language != string.Empty ) { LocalizationManager.CurrentLanguage = data.m_language; }
    }

    public static void SaveInnerMetrics()
    {
        WriteFile( InnerMetrics.SaveFileName, InnerMetrics.Write );
    }
    #endregion

    #region Levels and the world map
    /// <summary>
    /// Writes the record of every level.
    /// </summary>
    public static void SaveWorldMap()
    {
        WriteFile( WorldMapManager.SaveFileName, w =>
        {
            w.Write( k_worldMapFormat );
            w.Write( LevelDataManager.LevelData.Count );
            foreach( LevelData level in LevelDataManager.LevelData.Values )
            {
                w.Write( level.LevelID );
                w.Write( level.EverCompleted );
                w.Write( level.TimesWon );
                w.Write( level.TimesExitedWithoutEnd );
                w.Write( level.HighScore );
                w.Write( level.BestTime );
                w.Write( level.MaxStarsAchieved );
                w.Write( level.HomeStats != null );
                if( level.HomeStats != null ) { level.HomeStats.Write( w ); }
            }
        } );
    }

    /// <summary>
    /// Puts the saved records into the level data, which the level sheet may have made anew since
    /// they were last read. Levels the file does not know keep their record.
    /// </summary>
    public static void LoadWorldMapData()
    {
        ReadFile( WorldMapManager.SaveFileName, r =>
        {
            if( r.Read<int>() < 1 ) { return; }

            int numLevels = r.Read<int>();
            for( int i = 0; i < numLevels; i++ )
            {
                string levelID = r.Read<string>();
                bool everCompleted = r.Read<bool>();
                int timesWon = r.Read<int>();
                int timesExitedWithoutEnd = r.Read<int>();
                int highScore = r.Read<int>();
                float bestTime = r.Read<float>();
                int maxStarsAchieved = r.Read<int>();
                SaveData_HomeStats homeStats = r.Read<bool>() ? new SaveData_HomeStats( r ) : null;

                LevelData level;
                if( !LevelDataManager.LevelData.TryGetValue( levelID, out level ) ) { continue; }
                level.EverCompleted = everCompleted;
                level.TimesWon = timesWon;
                level.TimesExitedWithoutEnd = timesExitedWithoutEnd;
                level.HighScore = highScore;
                level.BestTime = bestTime;
                level.MaxStarsAchieved = maxStarsAchieved;
                level.HomeStats = homeStats;
            }
        } );
        LevelDataManager.SaveFileJustUpdated();
    }

    /// <summary>
    /// Writes the current level's own file: its land, objects and goals.
    /// </summary>
    public static void SaveCurrentLevel()
    {
        Level level = Game.Instance.CurrentLevel;
        if( level == null ) { return; }

        WriteFile( level.SaveFileName, level.GetSaveDataObject().Write );
    }

    /// <summary>
    /// In a camp, takes its stats as they are now and writes them with the level records.
    /// </summary>
    public static void TrySaveHomeStats()
    {
        Level level = Game.Instance.CurrentLevel;
        if( level == null || !level.Data.IsAHomeArea ) { return; }

        level.UpdateHomeStats();
        SaveWorldMap();
    }
    #endregion

    #region Rewards to take home
    /// <summary>
    /// The reward waits in memory until SaveBringHomeItems, which the next player data save also
    /// runs.
    /// </summary>
    public static void AddItemToSavedBringHomeRewards( string prefabName )
    {
        s_pendingBringHomeRewards.Add( prefabName );
    }

    /// <summary>
    /// Adds the rewards waiting in memory to the bring-home file.
    /// </summary>
    public static void SaveBringHomeItems()
    {
        if( s_pendingBringHomeRewards.Count == 0 ) { return; }

        SaveData_BringHome data = null;
        ReadFile( SaveData_BringHome.SaveFileName, r => data = new SaveData_BringHome( r ) );
        if( data == null || data.m_drawnObjectsData == null )
        {
            data = new SaveData_BringHome();
            data.m_drawnObjectsData = new List<SaveData_DrawnObject>();
        }
        foreach( string prefabName in s_pendingBringHomeRewards )
        {
            SaveData_DrawnObject reward = new SaveData_DrawnObject();
            reward.m_prefabName = prefabName;
            data.m_drawnObjectsData.Add( reward );
        }

        WriteFile( SaveData_BringHome.SaveFileName, data.Write );
        s_pendingBringHomeRewards.Clear();
    }

    /// <summary>
    /// The prefab names of the rewards waiting to go home: those in the bring-home file, then
    /// those still in memory.
    /// </summary>
    public static List<string> GetBringHomeItems()
    {
        List<string> prefabNames = new List<string>();
        SaveData_BringHome data = null;
        if( ReadFile( SaveData_BringHome.SaveFileName, r => data = new SaveData_BringHome( r ) ) && data.m_drawnObjectsData != null )
        {
            data.m_drawnObjectsData.ForEach( reward => prefabNames.Add( reward.m_prefabName ) );
        }
        prefabNames.AddRange( s_pendingBringHomeRewards );
        return prefabNames;
    }

    /// <summary>
    /// The rewards waiting to go home, which are taken: the list is emptied.
    /// </summary>
    public static List<string> TakeBringHomeItems()
    {
        List<string> prefabNames = GetBringHomeItems();
        s_pendingBringHomeRewards.Clear();
        DeleteFile( SaveData_BringHome.SaveFileName );
        DeleteFile( SaveData_BringHome.BackupSaveFileName );
        return prefabNames;
    }
    #endregion
}
