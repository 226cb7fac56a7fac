using System.Collections.Generic;

/// <summary>
/// The lines that characters call out, as localization keys grouped by the moment they fit.
/// </summary>
public static class Shouts
{
    const string k_DataResourceFileName = "_Data_Shouts";
    const string k_TabName              = "Shouts";

    public static UberDictionary<string, List<string>> ShoutKeys = new UberDictionary<string, List<string>>( "ShoutKeys", "Shouts.cs" );

    public static void LoadShouts()
    {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

        foreach( ExcelRow row in db.Rows ) {
            string shoutType = row["Shout Type"];
            if( shoutType == string.Empty ) { continue; }

            if( !ShoutKeys.ContainsKey( shoutType ) ) { ShoutKeys.Add( shoutType, new List<string>() ); }
            ShoutKeys[shoutType].Add( row["Loc Key"] );
        }
    }
}
