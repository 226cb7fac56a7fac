using UnityEngine;

/// <summary>
/// One row of the build menu: the building, the build site placed for it, its price and when it
/// shows. Each one of the building already on the board adds the cost increment to the price.
/// </summary>
public class BuildMenu_ItemDefinition
{
    private const string k_DataResourceFileName = "_Data_Catalog - Build";
    private const string k_TabName = "Catalog - Build";

    public string     SaveID;
    public GameObject Prefab;
    public GameObject BuildSitePrefab;
    public CurrencyID CurrencyType;
    public int        BaseCost;
    public int        CostIncrement;
    public int        StarsToUnlock;
    public bool       ShowInHomeMenu;
    public bool       ShowInLevelMenu;

    public MatchObjectDefinition ObjectDef;

    public BuildMenu_ItemDefinition( ExcelRow row )
    {
        SaveID          = row["Save ID"];
        Prefab          = PrefabDB.GetPrefab( (string)row["Prefab"] );
        BuildSitePrefab = PrefabDB.GetPrefab( (string)row["Build Site"] );
        CurrencyType    = row["Currency"].Enum<CurrencyID>();
        BaseCost        = row["Cost"];
        CostIncrement   = row["Cost Increment"];
        StarsToUnlock   = row["Stars to Unlock"];
        ShowInHomeMenu  = row["Show in: Home"];
        ShowInLevelMenu = row["Show in: Level"];
        ObjectDef       = MatchObjectDefinition.Definitions[Prefab.name];
    }

    /// <summary>
    /// Items needing no stars count as unlocked; otherwise the player must tap to unlock once the
    /// stars are there.
    /// </summary>
    public bool Unlocked {
        get { return StarsToUnlock <= 0 || ShopSaveManager.DidPlayerActivateUnlock( SaveID ); }
    }

    public bool ReadyToUnlock {
        get {
            if( StarsToUnlock <= 0 ) { return false; }
            return LevelDataManager.TotalStarsEarned >= StarsToUnlock && !ShopSaveManager.DidPlayerActivateUnlock( SaveID );
        }
    }

    public bool Locked {
        get { return LevelDataManager.TotalStarsEarned < StarsToUnlock; }
    }

    public int GetCurrentCost()
    {
        int onBoard = DrawnObject.DrawnObjectLists.ContainsKey( ObjectDef ) ? DrawnObject.DrawnObjectLists[ObjectDef].Count : 0;
        return BaseCost + onBoard * CostIncrement;
    }

    public static void Init_LoadDefinitions()
    {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

        foreach( ExcelRow row in db.Rows ) {
            if( !row["Prefab"].HasValue ) { continue; }
            Component_NGUI_BuildMenu.MenuItemDefinitions.Add( new BuildMenu_ItemDefinition( row ) );
        }
    }
}
