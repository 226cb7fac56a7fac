using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class Component_NGUI_PremiumCurrencyMenu : MonoBehaviour
{
	public UISprite Sprite_Background;	// Set in Inspector
	public UISprite Sprite_Backdrop;	// Set in Inspector
	
	//List of all menu items created (to avoid creating items more than once)
	public static List<Component_NGUI_PremiumMenuScrollItem> NGUI_MenuItems = new List<Component_NGUI_PremiumMenuScrollItem>();
	
	public static GameObject s_menu = null;
	public static Component_NGUI_UITransition s_menuTransitionScript = null;
	public static UIGrid s_grid = null;
	public static UISprite s_spriteBackground = null;
	
	//Needed because NGUI_MenuItems is static
	public static void SceneChangeCleanup()
	{
		//Clear lists for next scene
		if (NGUI_MenuItems.Count > 0) 
		{
			NGUI_MenuItems.Clear();
			NGUI_MenuItems = new List<Component_NGUI_PremiumMenuScrollItem>();
		}
	}
	
	
	/// <summary>
	/// Opens the gem menu. Nothing is shown while billing is not ready; the player gets a failure
	/// dialog instead.
	/// </summary>
	public static void TriggerMenu()
	{
		if(!Billing.Ready)
		{
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Fail_Title, ScriptLocalization.Script.Dialog_Purchase_Fail_Body);
			return;
		}
		
		//If the menu is not instantiated, do that
		if(s_menu == null)
		{
			// Get a reference to the menu container obj.
			if (Game.InWorld)
			{
				// The menu container lives on a different scene handler on the world map than in a
				// level or home, so the reference is resolved per scene.
				s_menu = Singleton<WorldMap_UIEventHandler>.Instance.PremiumMenu_Menu;
			}
			else
			{
				s_menu = Singleton<InLevel_UIEventHandler>.Instance.PremiumMenu_Menu;
			}
			// s_menu stays null after a failed lookup, so the next call retries the whole setup.
			if (s_menu == null)
			{
				GuiManager.ErrorMessage("Had a problem instantiating the Dragon Gem menu.");
				return;
			}
			
			// Get references to rest of required items in the menu.
			s_menuTransitionScript = s_menu.GetComponent<Component_NGUI_UITransition>();
			
			// Grab the grid component
			UIGrid[] grids = s_menu.GetComponentsInChildren<UIGrid>(true);
			if (grids.Length > 0)
			{
				// Only the first grid found under the menu is used; inactive children are included
				// in the search.
				s_grid = grids[0];
			}
			else
			{
				GuiManager.ErrorMessage("Had a problem grabbing the UI grid from the Premium menu.");
				s_menu = null;
				return;
			}
			
			//Some things we use here will be null if not set in the scene...
			if ((s_menuTransitionScript == null) || (s_grid == null))
			{
				GuiManager.ErrorMessage("Could not find the UI Transition component on the Premium menu.");
				s_menu = null;
				return;
			}
		}
		
		//If we don't have menu items defined, instantiate them
		if (NGUI_MenuItems.Count == 0) //Don't duplicate menu items if they already exsit in list
		{
			// Items are built once per scene; later opens only refresh their state. The list must
			// be emptied by SceneChangeCleanup on scene change or it keeps items from the old
			// scene.
			AddAllMenuItems();
		}
		else //else we already have items, so make sure they're active/etc
		{
			UpdateMenuItemState();
		}
		
		//Show the menu
		s_menuTransitionScript.Show();
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OpenSpecialMenu, 1f);
	}

	public static void HideMenu()
	{
		s_menuTransitionScript.Hide();
	}

	/// <summary>
	/// Adds one row per visible pack, in definition order. Single-use packs already bought,
	/// non-currency packs and subscriptions during an active daily pass are skipped.
	/// </summary>
	private static void AddAllMenuItems()
	{
		foreach (PremiumCurrencyPackDefinition packDef in PremiumCurrencyPackDefinition.Definitions)
		{
			//Do not show for purchases that are single use and previously purchased
			if (ShopSaveManager.HardCoinEverPurchased(packDef) && packDef.LimitToOne)
			{
				continue;
			}
			
			//Do not show for non currency items
			if (!packDef.IsCurrencyPack)
			{
				continue;
			}

			//Do not show the daily pass while one is active
			if (packDef.IsSubscription && DailyPass.Instance != null)
			{
				continue;
			}

			// The row is parented under the grid so the grid lays it out.
			GameObject scrollItem = NGUITools.AddChild(s_grid.gameObject, PrefabDB.GetPrefab("NGUI_PremiumMenu_Scroll_Item"));
			Component_NGUI_PremiumMenuScrollItem scrollItemScript = scrollItem.GetComponent<Component_NGUI_PremiumMenuScrollItem>();
			scrollItemScript.SetInfo(packDef);
			NGUI_MenuItems.Add(scrollItemScript);
		}
	}

	private static void UpdateMenuItemState()
	{
		foreach (Component_NGUI_PremiumMenuScrollItem menuItem in NGUI_MenuItems)
		{
			menuItem.UpdateAfterMenuReopened();
		}
	}
}
