using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The goals of the level being played: made when it loads, moved on by what appears on the
/// board, and shown in the goal info panel.
/// </summary>
public partial class GoalManager
{
    // Off while a level loads, so that the objects it puts back make no progress.
    static bool s_goalProgressionEnabled = true;

    public static void DisableGoalProgression()
    {
        s_goalProgressionEnabled = false;
    }

    public static void EnableGoalProgression()
    {
        s_goalProgressionEnabled = true;
    }

    /// <summary>
    /// The level's goals, one a row of the sheet, at no progress.
    /// </summary>
    public static void CreateGoalsForLevel( LevelData data )
    {
        data.ActiveStarGoals.Clear();
        if( !GoalRowsPerLevel.ContainsKey( data.LevelID ) ) { return; }

        List<ExcelRow> rows = GoalRowsPerLevel[data.LevelID];
        for( int i = 0; i < rows.Count; i++ ) { data.ActiveStarGoals.Add( new Goal( rows[i], data.LevelID + "_" + i, i ) ); }
    }

    /// <summary>
    /// The level's HUD, one goal button a goal, as the scene laid them out: the empty star, the
    /// full star once done, the "new" label until the goal is looked at, and the progress popup.
    /// </summary>
    public static void LayOutGoalButtons( LevelData data )
    {
        InLevel_UIEventHandler ui = Singleton<InLevel_UIEventHandler>.Instance;
        int count = data.ActiveStarGoals.Count;
        ui.GoalButtons_Empty = new GameObject[count];
        ui.GoalButtons_Full = new GameObject[count];
        ui.GoalStarNewLabels = new GameObject[count];
        ui.GoalProgressPopups = new Component_NGUI_GoalProgressPopup[count];
        for( int i = 0; i < count; i++ ) {
            Goal goal = data.ActiveStarGoals[i];
            ui.GoalButtons_Empty[i] = HUDChild( ui, "GoalButton_Empty_" + i, !goal.Complete );
            ui.GoalButtons_Full[i] = HUDChild( ui, "GoalButton_Full_" + i, goal.Complete );
            ui.GoalStarNewLabels[i] = HUDChild( ui, "GoalStarNewLabel_" + i, !goal.m_everViewed );
            ui.GoalProgressPopups[i] = HUDChild( ui, "GoalProgressPopup_" + i, true ).AddComponent<Component_NGUI_GoalProgressPopup>();
            ui.GoalProgressPopups[i].GetComponent<UIWidget>().alpha = 0f;
        }
    }

    static GameObject HUDChild( InLevel_UIEventHandler ui, string name, bool active )
    {
        GameObject child = new GameObject( name );
        child.transform.SetParent( ui.transform, false );
        child.SetActive( active );
        return child;
    }

    /// <summary>
    /// The level's star goals and its fog goals, which move on alike.
    /// </summary>
    static List<Goal> CurrentGoals {
        get {
            Level level = Game.Instance != null ? Game.Instance.CurrentLevel : null;
            List<Goal> goals = new List<Goal>();
            if( level != null ) {
                goals.AddRange( level.Data.ActiveStarGoals );
                goals.AddRange( Singleton<Board>.Instance.m_fogMap.FogGoals );
            }
            return goals;
        }
    }

    /// <summary>
    /// A new object on the board counts for the goals about its kind.
    /// </summary>
    public static void ObjectCreated( DrawnObject drawn )
    {
        if( !s_goalProgressionEnabled ) { return; }

        foreach( Goal goal in CurrentGoals ) {
            if( goal.m_target != drawn.Definition ) { continue; }
            if( goal.m_type == Goal.k_typeMakeObject ) { goal.AddProgress(); }
            else if( goal.m_type == Goal.k_typeHaveObject ) { goal.SetProgress( DrawnObject.DrawnObjectLists[drawn.Definition].Count ); }
        }
    }

    /// <summary>
    /// A camp put back from its save counts what it holds for its HaveObject goals.
    /// </summary>
    public static void HomeLoaded_RefreshHaveObjectGoals()
    {
        foreach( Goal goal in CurrentGoals ) {
            if( goal.m_type != Goal.k_typeHaveObject ) { continue; }
            goal.SetProgress( DrawnObject.DrawnObjectLists.ContainsKey( goal.m_target ) ? DrawnObject.DrawnObjectLists[goal.m_target].Count : 0 );
        }
    }

    public static void ResetCurrentGoals()
    {
        foreach( Goal goal in CurrentGoals ) { goal.ResetProgress(); }
    }

    /// <summary>
    /// When every goal of a level with a win condition is done, the level is won.
    /// </summary>
    public static void GoalCompleted()
    {
        Level level = Game.Instance.CurrentLevel;
        if( level == null || !level.Data.HasWinCondition || level.State != LevelStateID.Playing ) { return; }
        if( level.Data.ActiveStarGoals.TrueForAll( goal => goal.Complete ) ) { Game.Instance.LevelCompleted(); }
    }

    /// <summary>
    /// Fills the goal info panel with the goal in the given HUD slot, which now counts as seen.
    /// </summary>
    public static void SetGoalInfoPanelTextAndState( int index )
    {
        InLevel_UIEventHandler ui = Singleton<InLevel_UIEventHandler>.Instance;
        LevelData data = Game.Instance.CurrentLevel.Data;
        Goal goal = data.ActiveStarGoals[index];
        goal.m_everViewed = true;
        ui.GoalStarNewLabels[index].SetActive( false );

        ui.Universal_Goals_GoalTitle.text = goal.m_target.Name;
        ui.Universal_Goals_ObjectiveCount.text = goal.CountLabelText;
        ui.Universal_Goals_GoalText.text = goal.Text;
        ui.Universal_Goals_CompleteStamp.SetActive( goal.Complete );
        ui.SkipQuestPanel.SetActive( goal.CanPayToSkip );
        ui.SkipQuestCostLabel.text = goal.SkipCostGems.ToString();
        DrawnObject.CreateIcon_ForNGUI( goal.m_target.Prefab, ui.GoalIcon_DrawnObject, true );

        GameObject reward = data.GoalRewardPrefab;
        ui.Universal_Goals_RewardContainerObj.SetActive( reward != null && !goal.Complete );
        if( reward != null && MatchObjectDefinition.Definitions.ContainsKey( reward.name ) ) {
            ui.Universal_Goals_RewardItemName.text = MatchObjectDefinition.Definitions[reward.name].Name;
        }
    }
}
