/// <summary>
/// A merge chain: the prefabs that merging turns into one another, lowest level first. Object
/// definitions take their chain name and level from here while they load.
/// </summary>
public class MatchRecipe
{
    const string k_DataResourceFileName = "_Data_Match Recipes";
    const string k_TabName              = "Match Recipes";

    public string   ChainName;
    public string[] Prefabs;

    /// <summary>
    /// Every prefab of every chain, pointing at its chain; needed only while definitions load,
    /// and emptied by CleanUp.
    /// </summary>
    static UberDictionary<string, MatchRecipe> s_recipeForPrefab = new UberDictionary<string, MatchRecipe>( "s_recipeForPrefab", "MatchRecipe.cs" );

    public static void LoadRecipes()
    {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

        foreach( ExcelRow row in db.Rows ) {
            if( !row["Chain"].HasValue ) { continue; }

            MatchRecipe recipe = new MatchRecipe { ChainName = row["Chain"], Prefabs = row["Prefabs"] };
            foreach( string prefab in recipe.Prefabs ) { s_recipeForPrefab.Add( prefab, recipe ); }
        }
    }

    /// <summary>
    /// The chain a prefab belongs to, or null when it is in none.
    /// </summary>
    public static MatchRecipe ForPrefab( string prefabName )
    {
        return s_recipeForPrefab.ContainsKey( prefabName ) ? s_recipeForPrefab[prefabName] : null;
    }

    /// <summary>
    /// 1 for the first prefab of the chain, 2 for the next, and so on.
    /// </summary>
    public int LevelOf( string prefabName )
    {
        return System.Array.IndexOf( Prefabs, prefabName ) + 1;
    }

    public static void CleanUp()
    {
        s_recipeForPrefab.Clear();
    }
}
