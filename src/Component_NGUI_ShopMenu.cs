using UnityEngine;
using BrataRen.MergeDragons;
using System.Collections.Generic;

// Directs ui events from the shop menu.
public class Component_NGUI_ShopMenu : MonoBehaviour
{
	//Used to lookup stuff in here (not GGUtil!)
	public static Dictionary<string, List<ShopMenu_ItemDefinition>> MenuItemDefinitionsPerTag = new Dictionary<string, List<ShopMenu_ItemDefinition>>();

	// List of all menu items created (to avoid creating items more than once)
	public static List<Component_NGUI_ShopMenu_Scroll_Item> NGUI_ChestButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
	/// <summary>
	/// One list per shop button, because the chest and egg shops fill separate grids.
	/// </summary>
	public static List<Component_NGUI_ShopMenu_Scroll_Item> NGUI_EggButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();

	// The shop that was most recently triggered. This button's shop filter would have been used to populate the current grid items.
	// So we can default the item filter if nothing is yet triggered.
	public static ShopButtonID s_mostRecentShopButton = ShopButtonID.NONE;
	
	// Needed because the item lists are static
	public static void SceneChangeCleanup()
	{
		// Clear lists for next scene
		if (NGUI_ChestButton_ShopItems.Count > 0) 
		{
			NGUI_ChestButton_ShopItems.Clear();
			NGUI_ChestButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
		}
		if (NGUI_EggButton_ShopItems.Count > 0) 
		{
			NGUI_EggButton_ShopItems.Clear();
			NGUI_EggButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
		}
	}

	public static void ShopMenuButtonPressed(ShopButtonID shopButton)
	{
		TriggerShopMenu(shopButton);
	}
	
	public static void TriggerShopMenu(ShopButtonID shopButton)
	{
		if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED)
		{
			// The first open during the shop tutorial clears the chest grid and its item list, so
			// the grid gets rebuilt with the tutorial items.
			if (GGChallengeLevelController.Instance.ShopTutorialState == GGChallengeLevelController.TutorialState.ShowShopButton)
			{
				//Turn off the shop background
				InLevel_UIEventHandler.Instance.HideChallengeLevelsShopTutorialBackground();
				ClearGrid();
			}
		}

		// Recorded before items are built so RefreshCurrentlyShowingMenuItems can refresh the same
		// shop later.
		s_mostRecentShopButton = shopButton;

		GameObject shopMenu;
		if (shopButton == ShopButtonID.ChestShop)
		{
			shopMenu = InLevel_UIEventHandler.Instance.ShopMenu_Container.gameObject;
		}
		else
		{
			shopMenu = InLevel_UIEventHandler.Instance.EggMenu_Container.gameObject;
		}

		// A shop's grid is filled only when its list is empty; after that, open only refreshes the
		// rows.
		if ((shopButton == ShopButtonID.ChestShop && NGUI_ChestButton_ShopItems.Count == 0) || 
			(shopButton == ShopButtonID.EggShop && NGUI_EggButton_ShopItems.Count == 0))
		{
			AddAllMenuItems(shopButton);
		}
		else
		{
			UpdateAllMenuItems(shopButton);
		}

		Component_NGUI_UITransition uiTransition = shopMenu.GetComponent<Component_NGUI_UITransition>();
		uiTransition.Show();

		// When we are showing the egg shop, always close the spend banner.
		if (shopButton == ShopButtonID.EggShop)
		{
			InLevel_UIEventHandler.Instance.Obj_EggButtonSpendBannerTransitioner.HideImmediate();
		}

		if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED)
		{
			// The tutorial advances only after the shop is shown.
			if (GGChallengeLevelController.Instance.ShopTutorialState == GGChallengeLevelController.TutorialState.ShowShopButton)
			{
				GGChallengeLevelController.Instance.ShopTutorialState = GGChallengeLevelController.TutorialState.ShopIsOpen;
			}
		}
	}

	public static void Hide()
	{
		// Hide the correct shop.
		GameObject shopMenu = InLevel_UIEventHandler.Instance.ShopMenu_Container.gameObject.activeSelf ? InLevel_UIEventHandler.Instance.ShopMenu_Container.gameObject : InLevel_UIEventHandler.Instance.EggMenu_Container.gameObject;

		Component_NGUI_UITransition uiTransitionScript = shopMenu.GetComponent<Component_NGUI_UITransition>();
		uiTransitionScript.Hide();
	}

	// -------------------------------------------------------------------
	// HELPER METHODS
	// -------------------------------------------------------------------
	private static void AddAllMenuItems(ShopButtonID shopFilter)
	{
		// Filters the menu item definitions by shop button, and then adds them by category order with locked to the bottom.

		if(shopFilter == ShopButtonID.ChestShop)
		{
			AddAllMenuItems_FilterAndAdd(Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Grid, NGUI_ChestButton_ShopItems, shopFilter);
		}
		else
		{
			AddAllMenuItems_FilterAndAdd(Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Grid, NGUI_EggButton_ShopItems, shopFilter);
		}
	}

	/// <summary>
	/// Adds rows in three passes so the grid order is unlocked, then ready to unlock, then locked.
	/// A definition that matches more than one state would get a row for each.
	/// </summary>
	private static void AddAllMenuItems_FilterAndAdd(UIGrid grid, List<Component_NGUI_ShopMenu_Scroll_Item> scrollItems, ShopButtonID shopFilter)
	{
		// Get the candidates
		List<ShopMenu_ItemDefinition> candidates = GetCandidateShopItemDefinitions(shopFilter);
		
		// Add...
		// A. The unlocked items first.
		Component_NGUI_ShopMenu_Scroll_Item scrollItemScript;
		GameObject scrollItemObj;
		foreach (ShopMenu_ItemDefinition def in candidates)
		{
			if (!def.Unlocked) { continue; }
			if (!def.CanShowInShop()) { continue; }
			
			scrollItemObj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_ShopMenu_Scroll_Item"));
			scrollItemScript = scrollItemObj.GetComponent<Component_NGUI_ShopMenu_Scroll_Item>();
			scrollItemScript.SetInfo(def, shopFilter);
			scrollItems.Add(scrollItemScript);
		}
		
		// B. The items unlocked, but not yet purchased
		foreach (ShopMenu_ItemDefinition def in candidates)
		{
			if (!def.ReadyToUnlock) { continue; }
			if (!def.CanShowInShop()) { continue; }
			
			scrollItemObj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_ShopMenu_Scroll_Item"));
			scrollItemScript = scrollItemObj.GetComponent<Component_NGUI_ShopMenu_Scroll_Item>();
			scrollItemScript.SetInfo(def, shopFilter);
			scrollItems.Add(scrollItemScript);
		}
		
		// C. The locked items.
		foreach (ShopMenu_ItemDefinition def in candidates)
		{
			if (!def.Locked) { continue; }
			if (!def.CanShowInShop()) { continue; }
			
			scrollItemObj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_ShopMenu_Scroll_Item"));
			scrollItemScript = scrollItemObj.GetComponent<Component_NGUI_ShopMenu_Scroll_Item>();
			scrollItemScript.SetInfo(def, shopFilter);
			scrollItems.Add(scrollItemScript);
		}
	}
	
	/// <summary>
	/// Merges tagged definitions through a HashSet so an item under several tags appears once. The
	/// result order is the set order, not tag order.
	/// </summary>
	private static List<ShopMenu_ItemDefinition> GetCandidateShopItemDefinitions(ShopButtonID shopButton)
	{
		HashSet<ShopMenu_ItemDefinition> allItems = new HashSet<ShopMenu_ItemDefinition>();
		
		// Merge all items with the "shop_tutorial" tag into the results
		if (GGChallengeLevelController.Instance.ShopTutorialState != GGChallengeLevelController.TutorialState.Disabled)
		{
			// The "shop_tutorial" key must be present whenever the tutorial is not disabled; the
			// indexer throws otherwise.
			allItems.UnionWith(MenuItemDefinitionsPerTag["shop_tutorial"]);
		}
		
		// Merge all items with the currently active level tags into the results
		if (Game.Instance.CurrentLevel.Data.ShopTags != null)
		{
			foreach (string tag in Game.Instance.CurrentLevel.Data.ShopTags)
			{
				// Tags with no definitions are skipped.
				if (MenuItemDefinitionsPerTag.ContainsKey(tag))
				{
					allItems.UnionWith(MenuItemDefinitionsPerTag[tag]);
				}
			}
		}
		
		// Filter and return the results into a list
		List<ShopMenu_ItemDefinition> results = new List<ShopMenu_ItemDefinition>(allItems);
		if (results.Count > 0)
		{
			// The loop walks backwards so RemoveAt does not skip the element after each removal.
			// An item flagged for both shops is kept in both.
			for(int i = results.Count - 1; i >= 0; i--)
			{
				if (results[i].ShowInShopMenu_Eggs && shopButton == ShopButtonID.EggShop) { continue; }
				if (results[i].ShowInShopMenu_Chest && shopButton == ShopButtonID.ChestShop) { continue; }
				results.RemoveAt(i);
			}
		}
		
		return results;
	}

	private static ShopMenu_ItemDefinition GetNextUnlockableItemFromCandidateList(List<ShopMenu_ItemDefinition> candidates)
	{
		ShopMenu_ItemDefinition nextUnlockableItem = null;

		foreach (ShopMenu_ItemDefinition menuDef in candidates)
		{
			if (menuDef.Unlocked) { continue; }

			// Picks the smallest UnlockIn among items not yet unlocked; a tie keeps the first one
			// found. Returns null when all are unlocked.
			if (nextUnlockableItem == null || menuDef.UnlockIn < nextUnlockableItem.UnlockIn) { nextUnlockableItem = menuDef; }
		}

		return nextUnlockableItem;
	}
	
	// -------------------------------------------------------------------
	// Method used to reset the shop UI.  For example, if any shop reward should mess with the world and change its state, the shop menu should update
	// to show these new changes immediately.
	public static void RefreshCurrentlyShowingMenuItems()
	{
		if (InLevel_UIEventHandler.Instance.ShopMenu_Container.gameObject.activeSelf) { UpdateAllMenuItems(ShopButtonID.ChestShop); }
		if (InLevel_UIEventHandler.Instance.EggMenu_Container.gameObject.activeSelf) { UpdateAllMenuItems(ShopButtonID.EggShop); }
	}

	/// <summary>
	/// Only refreshes rows that already exist; items that become eligible later get no row until
	/// the grid is rebuilt.
	/// </summary>
	public static void UpdateAllMenuItems(ShopButtonID shopButton) //This is only filtered by the shop button pressed
	{
		if (shopButton == ShopButtonID.ChestShop)
		{
			foreach (Component_NGUI_ShopMenu_Scroll_Item menuScrollItem in NGUI_ChestButton_ShopItems)
			{
				menuScrollItem.UpdateInfo();
			}
		}
		else
		{
			foreach (Component_NGUI_ShopMenu_Scroll_Item menuScrollItem in NGUI_EggButton_ShopItems)
			{
				menuScrollItem.UpdateInfo();
			}
		}
	}

	public static void RefreshShopCountButtonAndPips()
	{
		if (!Game.InLevelOrHome)
		{
			return;
		}

		// Event levels show only the chest button; the egg button is hidden there.
		if (!Game.Instance.CurrentLevel.Data.IsEventLevel)
		{
			RefreshShopCountButtonAndPips_ChestButtonFilter();
			RefreshShopCountButtonAndPips_EggButtonFilter();
		}
		else
		{
			// "#For a special occasion, where an event is live on an event level, let's just hide the egg button and show the chest shop, since there
			//  are currently no eggs in event asset bundles.  But, in the sake of consistency, I would have the idea of 'chest button' is still generic
			//  to show the contents of each event's chest shop."
			InLevel_UIEventHandler.Instance.EggShopButton.SetActive(false);
			RefreshShopCountButtonAndPips_ChestButtonFilter();
		}
	}

	/// <summary>
	/// Counts shown (not locked) chest items and those affordable now. Soft currency wins the pip:
	/// with 2 soft and 3 premium affordable, the normal pip shows "2" and the premium pip is
	/// hidden.
	/// </summary>
	private static void RefreshShopCountButtonAndPips_ChestButtonFilter()
	{
		int totalShopItems = 0;
		int unlockableCountWithSoftCurrency = 0;
		int unlockableCountWithPremiumCurrency = 0;
		foreach (ShopMenu_ItemDefinition shopItemDef in GetCandidateShopItemDefinitions(ShopButtonID.ChestShop))
		{
			// Only care about unlocked items
			if (shopItemDef.Locked) { continue; } 
			
			totalShopItems++;
			
			if( Currencies.CanAfford(shopItemDef.CurrencyType, shopItemDef.GetCurrentCost()) )
			{
				if (shopItemDef.CurrencyType == CurrencyID.Premium)
				{
					unlockableCountWithPremiumCurrency++;
				}
				else
				{
					unlockableCountWithSoftCurrency++; 
				}
				
				
			}
		}
		
		// With no shown items the button hides and the pips are left as they were.
		if (totalShopItems == 0)
		{
			InLevel_UIEventHandler.Instance.ShopButton.SetActive(false);
			return;
		}
		
		// Button needs to be active at this point
		InLevel_UIEventHandler.Instance.ShopButton.SetActive(true);
		if(unlockableCountWithSoftCurrency == 0 && unlockableCountWithPremiumCurrency == 0)
		{
			InLevel_UIEventHandler.Instance.ShopButton_Pip.SetActive(false);
			InLevel_UIEventHandler.Instance.ShopButton_PremiumPip.SetActive(false);
		}
		else if(unlockableCountWithSoftCurrency > 0)
		{
			InLevel_UIEventHandler.Instance.ShopButton_Pip.SetActive(true);
			InLevel_UIEventHandler.Instance.ShopButton_PremiumPip.SetActive(false);
			InLevel_UIEventHandler.Instance.ShopButton_PipCount.text = unlockableCountWithSoftCurrency.ToString();
		}
		else
		{
			InLevel_UIEventHandler.Instance.ShopButton_Pip.SetActive(false);
			InLevel_UIEventHandler.Instance.ShopButton_PremiumPip.SetActive(true);
			InLevel_UIEventHandler.Instance.ShopButton_PremiumPipCount.text = unlockableCountWithPremiumCurrency.ToString();
		}

		// This runs after the pip setup, so in an event area with the shop still locked the button
		// is hidden even when it has pips.
		if (!InLevel_UIEventHandler.IsShopUnlocked() && Game.InAnEventArea)
		{
			InLevel_UIEventHandler.Instance.ShopButton.SetActive(false);
		}
	}

	/// <summary>
	/// Same counting as the chest filter, for the egg button, without the event-area check.
	/// </summary>
	private static void RefreshShopCountButtonAndPips_EggButtonFilter()
	{
		int totalShopItems = 0;
		int unlockableCountWithSoftCurrency = 0;
		int unlockableCountWithPremiumCurrency = 0;
		foreach (ShopMenu_ItemDefinition shopItemDef in GetCandidateShopItemDefinitions(ShopButtonID.EggShop))
		{
			// Only care about unlocked items
			if (shopItemDef.Locked) { continue; } 
			
			totalShopItems++;
			
			if( Currencies.CanAfford(shopItemDef.CurrencyType, shopItemDef.GetCurrentCost()) )
			{
				if (shopItemDef.CurrencyType == CurrencyID.Premium)
				{
					unlockableCountWithPremiumCurrency++;
				}
				else
				{
					unlockableCountWithSoftCurrency++; 
				}
			}
		}
		
		if (totalShopItems == 0)
		{
			InLevel_UIEventHandler.Instance.EggShopButton.SetActive(false);
			return;
		}
		
		// Button needs to be active at this point
		InLevel_UIEventHandler.Instance.EggShopButton.SetActive(true);
		if(unlockableCountWithSoftCurrency == 0 && unlockableCountWithPremiumCurrency == 0)
		{
			InLevel_UIEventHandler.Instance.EggShopButton_Pip.SetActive(false);
			InLevel_UIEventHandler.Instance.EggShopButton_PremiumPip.SetActive(false);
		}
		else if(unlockableCountWithSoftCurrency > 0)
		{
			InLevel_UIEventHandler.Instance.EggShopButton_Pip.SetActive(true);
			InLevel_UIEventHandler.Instance.EggShopButton_PremiumPip.SetActive(false);
			InLevel_UIEventHandler.Instance.EggShopButton_PipCount.text = unlockableCountWithSoftCurrency.ToString();
		}
		else
		{
			InLevel_UIEventHandler.Instance.EggShopButton_Pip.SetActive(false);
			InLevel_UIEventHandler.Instance.EggShopButton_PremiumPip.SetActive(true);
			InLevel_UIEventHandler.Instance.EggShopButton_PremiumPipCount.text = unlockableCountWithPremiumCurrency.ToString();
		}
	}
	
	/// <summary>
	/// Destroys every child of the chest grid. The loop always takes index 0, relying on childCount
	/// dropping on each pass.
	/// </summary>
	public static void ClearGrid()
	{
		Transform gridTrans = InLevel_UIEventHandler.Instance.ShopMenu_Grid.transform;
		
		while (gridTrans.childCount > 0)
		{
			NGUITools.Destroy(gridTrans.GetChild(0).gameObject);
		}
		
		// Asks the grid to lay itself out again now that its children are gone.
		InLevel_UIEventHandler.Instance.ShopMenu_Grid.repositionNow = true;

		// Empties the chest item list so the next open rebuilds the rows rather than updating
		// destroyed ones. The egg grid keeps its rows, and its list keeps them.
		NGUI_ChestButton_ShopItems.Clear();
	}
}
