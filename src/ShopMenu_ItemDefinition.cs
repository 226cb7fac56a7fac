/*
 * Builds shop item definitions from catalog spreadsheet rows and works out each item's current
 * price. Loading skips rows with no Prefab and drops repeated Save IDs. It files each remaining
 * definition under every one of its tags in the shop menu's per-tag lists. Lock state comes from
 * total stars earned and the player's saved unlock activations. Price is the base cost plus a
 * category surcharge and a saved per-tag increment, then limited by the cap.
 */
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// Item costs are updated by giving each item an increment modifier from the category definition.
/// 
/// When the cost is read, raise 3 to the (level - 1) of each drawn object in the category and sum
/// the results. Multiply that	number by its category's increment modifier and add it to its
/// shop item cost.
/// </summary>
public class ShopMenu_ItemDefinition {

	private const string k_DataResourceFileName = "_Data_Catalog - Shop";
	private const string k_TabName = "Catalog - Shop"; 

	public string SaveID;
	public GameObject Prefab;
	public CurrencyID CurrencyType;
	public int BaseCost;
	public int StarsToUnlock;

	public int CategoryCostIncrement;
	public int PermaCostIncrement;
	public CategoryID CostIncrementCategory;
	public string PermaIncrementTag;
	/// <summary>
	/// -1 means no cap. A cap only applies when it is at least BaseCost.
	/// </summary>
	public int CostCap = -1;
	
	public MatchObjectDefinition ObjectDef;
	public MatchObjectDefinition RequireDiscoveryOf;
    public List<string> Tags;
	public bool ShowInShopMenu_Eggs;
	public bool ShowInShopMenu_Chest;

	public ShopMenu_ItemDefinition( ExcelRow row )
    {
		SaveID = (string)row["Save ID"];
		Prefab = PrefabDB.GetPrefab((string)row["Prefab"]);
		CurrencyType = row["Currency"].Enum<CurrencyID>();
		BaseCost = (int)row["Cost"];
		CategoryCostIncrement = (int)row["Cost Increment"];
		PermaCostIncrement = (int)row["Perma-Increment"];
		StarsToUnlock = (int)row["Stars to Unlock"];

		// The category is read only when the increment is positive. Otherwise it keeps its default
		// value and is never used for pricing.
		if (CategoryCostIncrement > 0) {
			if (row["Cost Increment Category"].HasValue) {
				CostIncrementCategory = row["Cost Increment Category"].Enum<CategoryID>();
			}
			else {
				GuiManager.ErrorMessage("Expected shop definition " + Prefab + " to have a Cost Increment Category because it has a Cost Increment.");
			}
		}
		if (PermaCostIncrement > 0) {
			if (row["Perma-Increment Tag"].HasValue) {
				PermaIncrementTag = (string)row["Perma-Increment Tag"];
			}
			else {
				GuiManager.ErrorMessage("Expected shop definition " + Prefab + " to have a Perma-Increment Tag because it has a Perma-Increment.");
			}
		}

		if (row["Cost Cap"].HasValue) {
			CostCap = (int)row["Cost Cap"];
		}
		// The match definition is looked up by the prefab's name, so the Prefab column must name a
		// defined object.
		ObjectDef = MatchObjectDefinition.Definitions[ Prefab.name ];

		ShowInShopMenu_Eggs = (bool)row["Show in: Egg Button"];
		ShowInShopMenu_Chest = (bool)row["Show in: Chest Button"];

        Tags = new List<string>();
        // The Tag column is optional. Without it the item joins no per-tag list and so appears in
        // no tagged menu.
        if( row.HasColumn( "Tag" ) ) {
            string[] tags = row["Tag"].StringArray();
            if( tags != null ) {
                Tags.AddRange( tags );
            }
        }

		if( row["Required Discovery"].HasValue ) {
			string requireDiscoveryOfID = (string)row["Required Discovery"];
			if( ! MatchObjectDefinition.Definitions.ContainsKey(requireDiscoveryOfID) ) {
				GuiManager.ErrorMessage("Shop data has a bad entry in _Required Discovery_ of: " + requireDiscoveryOfID);
			}
			else {
				RequireDiscoveryOf = MatchObjectDefinition.Definitions[requireDiscoveryOfID];
			}
		}
	}

	public bool Unlocked {
		// An item is unlocked if it needs no stars or the player has already activated its unlock.
		// Having enough stars alone is not enough.
		get { return StarsToUnlock <= 0 || ShopSaveManager.DidPlayerActivateUnlock(SaveID); }
	}
	
	public bool ReadyToUnlock {
		get {
			// An item that needs stars is ready once the player has enough stars but has not yet
			// tapped to unlock. In that state it is neither Locked nor Unlocked.
			if (StarsToUnlock <= 0) { return false; }
			return LevelDataManager.TotalStarsEarned >= StarsToUnlock  &&  ! ShopSaveManager.DidPlayerActivateUnlock(SaveID);
		}
	}

	public bool Locked {
		get { return LevelDataManager.TotalStarsEarned < StarsToUnlock; }
	}

	public int UnlockIn {
		// For example, needing 20 stars with 12 earned gives 8. With 25 earned it gives 0, not -5.
		get { return System.Math.Max(0, StarsToUnlock - LevelDataManager.TotalStarsEarned); }
	}

	public bool HasCategoryCostIncrement {
		get { return CategoryCostIncrement > 0; }
	}
	
	public bool HasPermaCostIncrement {
		get { return PermaCostIncrement > 0; }
	}

	public int GetCurrentCost() {
		int cost = BaseCost;
		if (HasCategoryCostIncrement) {
            if( DrawnObject.CategoryObjects.ContainsKey( CostIncrementCategory ) ) {
                List<DrawnObject> categoryObjects = DrawnObject.CategoryObjects[CostIncrementCategory];
                int totalExponentialLevels = 0;
                foreach (DrawnObject drawn in categoryObjects) {
                    // Each object adds 3 to the power of (level − 1), and level 0 counts like
                    // level 1. For example, objects at levels 1, 2 and 3 add 1 + 3 + 9 = 13. With
                    // an increment of 5, that raises the cost by 65.
                    int itemLevel = drawn.Definition.ItemLevel;
                    if( itemLevel > 0 ) {
                        itemLevel--;
                    }
                    totalExponentialLevels += (int) System.Math.Pow(3.0, (double)(itemLevel) );
                }
                cost += totalExponentialLevels * CategoryCostIncrement;
            }
		}
		if (HasPermaCostIncrement) {
			cost += PermaCostIncManager.GetIncrementValue(PermaIncrementTag);
		}
		// For example, base 100, cap 500 and a computed 650 gives 500. A cap of -1, or any cap
		// below BaseCost, is ignored.
		if (CostCap >= BaseCost && cost > CostCap) {
			cost = CostCap;
		}
		return cost;
	}
	
	public static void Init_LoadDefinitions() {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );
        
		List<string> ids = new List<string>();
		foreach (ExcelRow row in db.Rows) {
			if( ! row["Prefab"].HasValue ) { continue; }
			ShopMenu_ItemDefinition definition = new ShopMenu_ItemDefinition( row );
			// A later row with an already-seen Save ID is still built, so its data errors are
			// still reported, but it is not added to any list.
			if (ids.Contains(definition.SaveID)) continue;
			foreach (string tag in definition.Tags) {
				if (! Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag.ContainsKey(tag)) {
					Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag.Add(tag, new List<ShopMenu_ItemDefinition>());
				}
				Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag[tag].Add(definition);
			}
			ids.Add(definition.SaveID);
		}
	}

	internal bool CanShowInShop() {
		// An item with no required discovery can always show. Otherwise the required object must
		// be discovered or just discovered and unlockable.
		if( RequireDiscoveryOf == null ) { return true; }
		return RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.Discovered
			|| RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable;
	}
}
