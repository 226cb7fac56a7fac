using System.Collections.Generic;

/// <summary>
/// The star goals of every level, as read from the goals sheet.
/// </summary>
public partial class GoalManager
{
    const string k_DataResourceFileName = "_Data_Goals";
    const string k_TabName              = "Goals";

    /// <summary>
    /// Each level's goal rows in sheet order, keyed by level ID.
    /// </summary>
    public static UberDictionary<string, List<ExcelRow>> GoalRowsPerLevel = new UberDictionary<string, List<ExcelRow>>( "GoalRowsPerLevel", "GoalManager.cs" );

    /// <summary>
    /// Reading again, as a reload from a save does, replaces what was read before.
    /// </summary>
    public static void LoadGoals()
    {
        GoalRowsPerLevel.Clear();
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

        foreach( ExcelRow row in db.Rows ) {
            string levelID = row["Level ID"];
            if( levelID == string.Empty ) { continue; }

            if( !GoalRowsPerLevel.ContainsKey( levelID ) ) { GoalRowsPerLevel.Add( levelID, new List<ExcelRow>() ); }
            GoalRowsPerLevel[levelID].Add( row );
        }
    }
}
