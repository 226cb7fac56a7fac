using UnityEngine;

/// <summary>
/// A star goal of a level, from a row of the goals sheet: make a number of an object
/// ("MakeObject": each one made on the board counts), or have that many on the board at once
/// ("HaveObject"). A goal that is not done can be skipped for gems.
/// </summary>
public class Goal
{
    public const string k_typeMakeObject = "MakeObject";
    public const string k_typeHaveObject = "HaveObject";

    public string                m_localID;
    public string                m_type;
    public MatchObjectDefinition m_target;
    public int                   m_count;
    public int                   m_uiIndex;
    public int                   SkipCostGems;

    public int  m_timesDoneSoFar;
    public bool m_completed;
    public bool m_everViewed;

    public Goal( ExcelRow row, string localID, int uiIndex )
    {
        m_localID = localID;
        m_uiIndex = uiIndex;
        m_type = row["Goal Type"];
        m_target = MatchObjectDefinition.Definitions[(string)row["Target Prefab"]];
        m_count = row["Count"];
        SkipCostGems = row["Skip Cost Gems"];
    }

    public bool Complete     { get { return m_completed; } }
    public bool CanPayToSkip { get { return !m_completed && SkipCostGems > 0; } }

    public string Text {
        get { return ( m_type == k_typeHaveObject ? "Have " : "Make " ) + m_count + " " + ( m_count == 1 ? m_target.Name : m_target.NamePlural ); }
    }

    public string CountLabelText { get { return Mathf.Min( m_timesDoneSoFar, m_count ) + "/" + m_count; } }

    /// <summary>
    /// One more made, for a MakeObject goal.
    /// </summary>
    public void AddProgress()
    {
        SetProgress( m_timesDoneSoFar + 1 );
    }

    /// <summary>
    /// A new count. Reaching the goal's number completes it; a rise short of it shows the
    /// progress in the level's HUD.
    /// </summary>
    public void SetProgress( int timesDone )
    {
        if( m_completed || timesDone == m_timesDoneSoFar ) { return; }

        bool rose = timesDone > m_timesDoneSoFar;
        m_timesDoneSoFar = timesDone;
        if( m_timesDoneSoFar >= m_count ) {
            SetComplete();
        } else if( rose && Singleton<InLevel_UIEventHandler>.Exists ) {
            Singleton<InLevel_UIEventHandler>.Instance.GoalProgressedButNotComplete( m_uiIndex, true, this );
        }
    }

    public void Skip()
    {
        m_timesDoneSoFar = m_count;
        SetComplete();
    }

    void SetComplete()
    {
        m_completed = true;
        if( Singleton<InLevel_UIEventHandler>.Exists ) {
            Singleton<InLevel_UIEventHandler>.Instance.CompleteGoal( m_uiIndex, this, 0f );
        }
        GoalManager.GoalCompleted();
    }

    /// <summary>
    /// The level's goal reward, dropped into a free cell.
    /// </summary>
    public void DropReward()
    {
        GameObject reward = Game.Instance.CurrentLevel.Data.GoalRewardPrefab;
        if( reward != null ) { DrawnObject.CreateInFreeCell( reward ); }
    }

    public void ResetProgress()
    {
        m_timesDoneSoFar = 0;
        m_completed = false;
    }

    public SaveData_Goal GetSaveDataObject()
    {
        SaveData_Goal data = new SaveData_Goal();
        data.m_localID = m_localID;
        data.m_timesDoneSoFar = m_timesDoneSoFar;
        data.m_completed = m_completed;
        data.m_everViewed = m_everViewed;
        return data;
    }

    public void LoadFromSaveData( SaveData_Goal data )
    {
        m_timesDoneSoFar = data.m_timesDoneSoFar;
        m_completed = data.m_completed;
        m_everViewed = data.m_everViewed;
    }
}
