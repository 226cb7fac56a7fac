using UnityEngine;
using I2.Loc;

/// <summary>
/// What a board object is: its prefab, names, merge chain and level, rarity and what it gives out.
/// One definition a prefab, all kept in Definitions under the prefab name; dragons and enemies
/// load theirs from their own sheets into the same table.
/// </summary>
public class MatchObjectDefinition
{
    const string k_DataResourceFileName = "_Data_Object Definitions";
    const string k_TabName              = "Object Definitions";
    const int    k_rowsPerFrame         = 50;

    public static UberDictionary<string, MatchObjectDefinition> Definitions = new UberDictionary<string, MatchObjectDefinition>( "Definitions", "MatchObjectDefinition.cs" );

    // Kept between the frames of a load that spreads over several frames.
    static ExcelTextDatabase s_loadingDatabase;
    static int               s_nextRowToLoad;

    public MatchObjectDefinitionTypeID Type = MatchObjectDefinitionTypeID.Item;
    public string            PrefabName;
    public string            Name;
    public string            NamePlural;
    public string            DescriptionShort_Base;
    public string            InfoPanelHeadlineText;
    public string            ChainName = string.Empty;
    public int               ItemLevel;
    /// <summary>The prefab that merging this one makes; empty at the top of a chain or in none.</summary>
    public string            NextInChainPrefab = string.Empty;
    /// <summary>The name of the shop category whose prices rise with each of these on the board; empty for none.</summary>
    public string            Category = string.Empty;
    public MatchObjectRarity Rarity;
    public int               DupeCostGems;
    public float             FloatRegister2;
    /// <summary>Seconds a timed chest takes to unlock; 0 for objects that are not one.</summary>
    public int               TimedUnlockSeconds;
    /// <summary>The dragon an egg hatches when tapped; empty for objects that are not eggs.</summary>
    public string            HatchesPrefab = string.Empty;
    /// <summary>What a tap collects: CurrencyAmount of Currency; 0 for objects that are not collected.</summary>
    public CurrencyID        Currency;
    public int               CurrencyAmount;
    public SpawnDefinition   SpawnDefinition;
    public bool              RequiresCellPlacement = true;
    public bool              ImmuneToDeathComponent = false;
    public DiscoveryItemStateID m_discoveryState = DiscoveryItemStateID.Undiscovered;

    public GameObject Prefab { get { return PrefabDB.GetPrefab( PrefabName ); } }

    /// <summary>
    /// The level shown to the player: the place in its merge chain, 0 for an object in no chain.
    /// </summary>
    public int  VisibleLevel    { get { return ItemLevel; } }
    public bool HasVisibleLevel { get { return VisibleLevel > 0; } }

    public bool               IsAMonsterDef { get { return this is MonsterDefinition; } }
    public MonsterDefinition  AsMonsterDef  { get { return this as MonsterDefinition; } }

    /// <summary>
    /// "Level 3", or empty for an object with no level.
    /// </summary>
    public string GetVisibleLevelText()
    {
        return HasVisibleLevel ? ScriptLocalization.Script.ObjectLevelLabel + " " + VisibleLevel : string.Empty;
    }

    /// <summary>
    /// "(Level 3)" to follow a name, or empty for an object with no level.
    /// </summary>
    public string GetVisibleLevelTextShortParenthetical()
    {
        return HasVisibleLevel ? "(" + GetVisibleLevelText() + ")" : string.Empty;
    }

    /// <summary>
    /// Reads up to k_rowsPerFrame rows a call. While rows remain, loadState is StillLoading and
    /// progress the part done, so the caller runs this step again next frame.
    /// </summary>
    public static void LoadMatchObjectDefs( ref DataLoadStateID loadState, ref float progress )
    {
        if( s_loadingDatabase == null ) {
            s_loadingDatabase = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );
            s_nextRowToLoad = 0;
        }

        int numRows = s_loadingDatabase.Rows.Count;
        int lastRow = System.Math.Min( s_nextRowToLoad + k_rowsPerFrame, numRows );
        for( ; s_nextRowToLoad < lastRow; s_nextRowToLoad++ ) {
            ExcelRow row = s_loadingDatabase.Rows[s_nextRowToLoad];
            // Rows without a prefab are skipped as blank or separator rows.
            if( (string)row["Prefab"] == string.Empty ) { continue; }

            MatchObjectDefinition newDef = new MatchObjectDefinition();
            newDef.LoadRowBaseData( row );
            AddDefinitionToDictionary( newDef );
        }

        if( s_nextRowToLoad < numRows ) {
            loadState = DataLoadStateID.StillLoading;
            progress = (float)s_nextRowToLoad / numRows;
        } else {
            loadState = DataLoadStateID.AllDataLoaded;
            progress = 1f;
        }
    }

    /// <summary>
    /// Drops the sheet kept for loading once every step is done.
    /// </summary>
    public static void CleanUpAfterLoad()
    {
        s_loadingDatabase = null;
        s_nextRowToLoad = 0;
    }

    /// <summary>
    /// The columns every definition sheet has. The merge chain must be loaded first, as it gives
    /// the chain name and level.
    /// </summary>
    protected void LoadRowBaseData( ExcelRow row )
    {
        PrefabName            = row["Prefab"];
        Name                  = row["Name"];
        NamePlural            = row["Name Plural"];
        DescriptionShort_Base = row["Description"];
        InfoPanelHeadlineText = Name;
        Rarity                = MatchObjectRarity.For( row["Rarity"].Enum<ItemRarenessID>() );
        DupeCostGems          = row["Dupe Cost Gems"];
        FloatRegister2        = row["Float Register 2"];
        if( row.HasColumn( "Category" ) ) { Category = row["Category"]; }
        if( row.HasColumn( "Timed Unlock Seconds" ) ) { TimedUnlockSeconds = row["Timed Unlock Seconds"]; }
        if( row.HasColumn( "Hatches" ) ) { HatchesPrefab = row["Hatches"]; }
        if( row.HasColumn( "Currency Amount" ) && row["Currency Amount"].HasValue ) {
            Currency = row["Currency"].Enum<CurrencyID>();
            CurrencyAmount = row["Currency Amount"];
        }

        MatchRecipe recipe = MatchRecipe.ForPrefab( PrefabName );
        if( recipe != null ) {
            ChainName = recipe.ChainName;
            ItemLevel = recipe.LevelOf( PrefabName );
            if( ItemLevel < recipe.Prefabs.Length ) { NextInChainPrefab = recipe.Prefabs[ItemLevel]; }
        }

        if( row["Spawns"].HasValue ) { SpawnDefinition = new SpawnDefinition( row ); }
    }

    protected static void AddDefinitionToDictionary( MatchObjectDefinition def )
    {
        Definitions.Add( def.PrefabName, def );
    }
}
