using System;
using UnityEngine;


// Overall class for accessing level data.
// Individual level data per level can be accessed through LevelData class.
// Holds all the level data in a dictionary that can be accessed by level IDs

public class LevelDataManager
{
	// For data functions:
	const string k_DataResourceFileName = "_Data_Levels";
	const string k_LevelDataTabName = "Levels";

	/// <summary>
	/// Keyed by level ID. Filled from the "Levels" sheet, one entry per row with a non-empty ID.
	/// </summary>
	public static UberDictionary<string, LevelData> LevelData = new UberDictionary<string, LevelData>("LevelData", "LevelDataManager.cs");

	// Stars tracking:
	public static int TotalLevelStarsEarned = 0;
	public static int TotalLevelStarsPossible = 0;
	public static int TotalHomeStarsEarned = 0;
	public static int TotalHomeStarsPossible = 0;
	/// <summary>
	/// Sums the level and home tallies; kept up to date only by ReTallyNumStarsEarned.
	/// </summary>
	public static int TotalStarsEarned { get { return TotalLevelStarsEarned + TotalHomeStarsEarned; } }
	public static int TotalStarsPossible { get { return TotalLevelStarsPossible + TotalHomeStarsPossible; } }

	// Life, Bring Harmony Back Rewards:
	public const string LevelIDThatRewardsUnlockOn = "Level_Grasslands_3";
	public const int k_minPickAndChooseRewardsAllowed = 2;
	public const int k_maxPickAndChooseRewardsAllowed = 10;

	/////////////////////////////////////////////////////
	// Level stars functions:
	public static void LoadLevelData()
	{
		LoadSheet(k_LevelDataTabName);

		ReTallyNumStarsEarned();
	}

	public static void ReloadFromSave()
	{
		// By clearing data we need to load it from there again
		LevelData.Clear();
		// LoadSheet adds every row, so the dictionary is cleared first so that each level ID is
		// entered only once.
		LoadSheet(k_LevelDataTabName);

		ReTallyNumStarsEarned();
	}

	internal static void SaveFileJustUpdated()
	{
		ReTallyNumStarsEarned();
	}

	private static void LoadSheet( string sheetName )
	{
		var levelDataDb = new ExcelTextDatabase( k_DataResourceFileName, sheetName );

		foreach( var row in levelDataDb.Rows )
		{
			var levelID = row[ "Level ID" ].String( );

			// Rows with a blank Level ID are skipped rather than stored under an empty key.
			if( levelID == string.Empty ) continue;

			LevelData.Add( levelID, new LevelData( row ) );
		}
	}

	public LevelData this[string indexer]
	{
		get
		{
			if( LevelData.ContainsKey( indexer ) )
			{
				return LevelData[indexer];
			}
			else
			{
				GuiManager.ErrorMessage( "Trying to access data for a level [" + indexer + "] that doesn't have data." );
				// Unknown IDs show an error and give null, so callers must check for null.
				return null;
			}
		}
	}


	public static int GetNumLevelsWon()
	{
		var levelsWon = 0;

		foreach( var currLevel in LevelData.Values ) { if( currLevel.EverCompleted ) levelsWon++; }

		return levelsWon;
	}

	private static void ReTallyNumStarsEarned()
	{
		// Re-calculate the number of stars won:
		int starsEarned = 0;
		int homeStarsEarned = 0;

		foreach( var currLevel in LevelData.Values )
		{
			// A home area with null HomeStats falls through to the else branch and counts its
			// MaxStarsAchieved as level stars.
			if( currLevel.IsAHomeArea && currLevel.HomeStats != null ) homeStarsEarned += currLevel.HomeStats.m_starsEarned;
			else starsEarned += currLevel.MaxStarsAchieved;
		}

		TotalLevelStarsEarned = starsEarned;
		TotalHomeStarsEarned = homeStarsEarned;
	}

	public static int GetTotalDragonPowerInAllCamps()
	{
		var totalDragonPower = 0;

		foreach( var currLevel in LevelData.Values ) { if( currLevel.IsAHomeArea && currLevel.HomeStats != null ) totalDragonPower += currLevel.HomeStats.m_dragonPower; }

		return totalDragonPower;
	}


	public static bool UnlockedRewardsYet()
	{
		if( !LevelData.ContainsKey( LevelIDThatRewardsUnlockOn ) )
		{
			GuiManager.ErrorMessage( "Could not find Level ID Level_Grasslands_3 in the LevelData dictionary." );
			// If the unlock level is missing from the data, rewards count as unlocked, so missing
			// data never blocks them.
			return true;
		}

		// If on the level this unlocks on right now, must've just won that level:
		if( Game.InLevelOrHome && Game.Instance.CurrentLevel.ID == LevelIDThatRewardsUnlockOn ) return true;

		// Otherwise just see if we've won the level:
		return LevelData[ LevelIDThatRewardsUnlockOn ].EverCompleted;
	}

	/// <summary>
	/// Grows with total stars and stays between the min and max constants. For example, 0 stars
	/// gives 2, 24 gives 3, 25 gives 4, 299 gives 9, and 300 or more gives 10.
	/// </summary>
	public static int GetNumPickAndChooseRewardsAllowed()
	{
		// Based on amount of total stars earned:
		if( TotalStarsEarned < 1 ) return k_minPickAndChooseRewardsAllowed;
		else if( TotalStarsEarned < 25 ) return 3;
		else if( TotalStarsEarned < 50 ) return 4;
		else if( TotalStarsEarned < 75 ) return 5;
		else if( TotalStarsEarned < 100 ) return 6;
		else if( TotalStarsEarned < 150 ) return 7;
		else if( TotalStarsEarned < 200 ) return 8;
		else if( TotalStarsEarned < 300 ) return 9;
		else return k_maxPickAndChooseRewardsAllowed;
	}

}
