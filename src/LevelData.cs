using UnityEngine;
using System;
using BrataRen.MergeDragons;

/// <summary>
/// One level or camp: what its row in the levels sheet says, and the player's record in it. The
/// record starts empty; the saves fill it in.
/// </summary>
public class LevelData
{
    // From the sheet:
    public string   LevelID;
    public string   NameOnMap;
    public bool     IsAHomeArea;
    public bool     IsChallenge;
    public bool     IsEventLevel;
    public bool     IsSecret;
    public bool     StartsVisible;
    public bool     Saves;
    public bool     HasWinCondition;
    public bool     HasPickAndChooseRewards;
    public string   LevelBanner;
    public string[] ShopTags;

    public MatchObjectDefinition FreeRewardEgg;
    public MatchObjectDefinition FreeReward_Chance1;
    public MatchObjectDefinition FreeReward_Chance2;
    public MatchObjectDefinition RareRewardEgg;
    public string[]              TimedChests_BasicSize;

    public MatchObjectDefinition ChallengeReward;
    public int                   ChallengeRewardDupeCostGems;
    public TimeSpan              ChallengeTimeLimit;
    public string                LevelCompletion_PrefabName;
    public int                   LevelCompletion_PrefabAmount;

    int      m_baseEnergyCost;
    int      m_mapDeadLevel;
    string   m_goalRewardPrefabName;
    string[] m_progressRewardPrefabNames;
    int[]    m_progressRewardWins;

    // The player's record:
    public bool               EverCompleted;
    public int                TimesWon;
    public int                TimesExitedWithoutEnd;
    public int                HighScore;
    public float              BestTime;
    public int                MaxStarsAchieved;
    public SaveData_HomeStats HomeStats;

    // The board, in cells, and the goals of the level while it is played:
    public int                                  BoardWidth;
    public int                                  BoardHeight;
    public System.Collections.Generic.List<Goal> ActiveStarGoals = new System.Collections.Generic.List<Goal>();
    public int GoalsCompleteInAllChains { get { return ActiveStarGoals.FindAll( goal => goal.Complete ).Count; } }

    public LevelData( ExcelRow row )
    {
        LevelID                 = row["Level ID"];
        NameOnMap               = row["Name On Map"];
        IsAHomeArea             = row["Home Area"];
        IsChallenge             = row["Challenge"];
        IsEventLevel            = row["Event Level"];
        IsSecret                = row["Secret"];
        StartsVisible           = row["Starts Visible"];
        Saves                   = row["Saves"];
        HasWinCondition         = row["Win Condition"];
        HasPickAndChooseRewards = row["Pick And Choose Rewards"];
        LevelBanner             = row["Banner"];
        ShopTags                = row["Shop Tags"];
        BoardWidth              = row["Board Width"];
        BoardHeight             = row["Board Height"];

        m_baseEnergyCost        = row["Energy Cost"];
        m_mapDeadLevel          = row["Map Dead Level"];
        m_goalRewardPrefabName  = row["Goal Reward"];

        FreeRewardEgg           = DefinitionOrNull( row["Free Reward Egg"] );
        FreeReward_Chance1      = DefinitionOrNull( row["Free Reward Chance 1"] );
        FreeReward_Chance2      = DefinitionOrNull( row["Free Reward Chance 2"] );
        RareRewardEgg           = DefinitionOrNull( row["Rare Reward Egg"] );
        TimedChests_BasicSize   = row["Victory Chests"];

        ChallengeReward              = DefinitionOrNull( row["Challenge Reward"] );
        ChallengeRewardDupeCostGems  = row["Challenge Reward Dupe Cost Gems"];
        ChallengeTimeLimit           = TimeSpan.FromSeconds( (int)row["Challenge Time Limit"] );
        LevelCompletion_PrefabName   = row["Completion Prefab"];
        LevelCompletion_PrefabAmount = row["Completion Amount"];

        // "Progress Rewards" and "Progress Reward Wins" are lists of the same length: the n-th
        // prefab is given when the level has been won the n-th number of times in all.
        m_progressRewardPrefabNames = row["Progress Rewards"];
        string[] wins = row["Progress Reward Wins"];
        if( m_progressRewardPrefabNames != null && ( wins == null || wins.Length != m_progressRewardPrefabNames.Length ) ) {
            GuiManager.ErrorMessage( "Level " + LevelID + " needs one Progress Reward Wins number for each Progress Reward." );
            m_progressRewardPrefabNames = null;
        }
        if( m_progressRewardPrefabNames != null ) {
            m_progressRewardWins = Array.ConvertAll( wins, Convert.ToInt32 );
        }
    }

    static MatchObjectDefinition DefinitionOrNull( ExcelCell cell )
    {
        return cell.HasValue ? MatchObjectDefinition.Definitions[(string)cell] : null;
    }

    public bool IsALevel { get { return !IsAHomeArea; } }

    /// <summary>
    /// The sheet's cost, unless the chalice test data sets one for this level.
    /// </summary>
    public int EnergyCost { get { return ChaliceTestManager.GetChaliceCostForLevel( LevelID, m_baseEnergyCost ); } }

    public GameObject GoalRewardPrefab {
        get { return m_goalRewardPrefabName == string.Empty ? null : PrefabDB.GetPrefab( m_goalRewardPrefabName ); }
    }

    /// <summary>
    /// How dead the land around the level's map marker is: the sheet's value until the level is
    /// first won, then 0.
    /// </summary>
    public int GetMapLocationDeadLevel()
    {
        return EverCompleted ? 0 : m_mapDeadLevel;
    }

    // Progress rewards. With rewards at 3 and 8 wins and 5 wins so far, the next is the second:
    // 2 of its 5 wins done, 3 still needed.
    int NextProgressRewardIndex {
        get {
            if( m_progressRewardPrefabNames == null ) { return -1; }
            for( int i = 0; i < m_progressRewardWins.Length; i++ ) {
                if( TimesWon < m_progressRewardWins[i] ) { return i; }
            }
            return -1;
        }
    }

    int WinsAtPreviousProgressReward {
        get { return NextProgressRewardIndex > 0 ? m_progressRewardWins[NextProgressRewardIndex - 1] : 0; }
    }

    /// <summary>
    /// True while a progress reward is still to be won.
    /// </summary>
    public bool HasProgressRewards { get { return NextProgressRewardIndex >= 0; } }

    public string GetProgressRewardPrefabName()
    {
        return m_progressRewardPrefabNames[NextProgressRewardIndex];
    }

    public GameObject GetProgressRewardPrefab()
    {
        return PrefabDB.GetPrefab( GetProgressRewardPrefabName() );
    }

    public int GetTotalWinsNeededForThisProgressReward()
    {
        return m_progressRewardWins[NextProgressRewardIndex] - WinsAtPreviousProgressReward;
    }

    public int GetProgressToProgressReward()
    {
        return TimesWon - WinsAtPreviousProgressReward;
    }

    public float GetProgressPercentToProgressReward()
    {
        return (float)GetProgressToProgressReward() / GetTotalWinsNeededForThisProgressReward();
    }

    public int GetWinsNeededForNextReward()
    {
        return m_progressRewardWins[NextProgressRewardIndex] - TimesWon;
    }
}
