/*
 * Drives the build button and the build menu for the current level or home area. Static lists hold
 * the item definitions and the scroll-item components made from them. The menu's items are created
 * on the first open and only refreshed on later opens, until SceneChangeCleanup empties the list
 * so that the next open rebuilds it. RefreshBuildCountButtonAndPips counts the unlocked,
 * affordable definitions for this area to show or hide the button and its count pips, while
 * TriggerBuildMenu and HideBuildMenu run the menu container's transition.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class Component_NGUI_BuildMenu : MonoBehaviour
{
    /// <summary>
    /// Read by both the pip refresh and the menu build, and its order sets the item order within
    /// each of the three groups that AddAllMenuItems creates.
    /// </summary>
    public static List<BuildMenu_ItemDefinition> MenuItemDefinitions = new List<BuildMenu_ItemDefinition>();
    /// <summary>
    /// A non-empty list is taken to mean the grid already holds items for this scene, so
    /// TriggerBuildMenu updates them instead of adding more.
    /// </summary>
    public static List<Component_NGUI_BuildMenu_Scroll_Item> NGUI_MenuItems = new List<Component_NGUI_BuildMenu_Scroll_Item>();

    public Component_NGUI_BuildMenu()
    {
    }

    public static void SceneChangeCleanup()
    {
        if (NGUI_MenuItems.Count > 0)
        {
            NGUI_MenuItems.Clear();
            // The list is replaced with a new one, so any other code still holding the old
            // reference sees an empty list.
            NGUI_MenuItems = new List<Component_NGUI_BuildMenu_Scroll_Item>();
        }
    }

    public static void RefreshBuildCountButtonAndPips()
    {
        // Stops here outside a level or home, because the loop below reads the current level's
        // data.
        if (!Game.InLevelOrHome)
        {
            return;
        }

        int amountUnlocked = 0;
        int amountOneBuilderCanBuild = 0;
        int amountOneBuilderCanBuildPremium = 0;

        foreach (BuildMenu_ItemDefinition def in MenuItemDefinitions)
        {
            //Show only items that are available here.
            if (Game.Instance.CurrentLevel.Data.IsAHomeArea && def.ShowInHomeMenu == false)
            {
                continue;
            }

            if (Game.Instance.CurrentLevel.Data.IsALevel && def.ShowInLevelMenu == false)
            {
                continue;
            }

            if (def.Locked == true)
            {
                continue;
            }

            // Counts every unlocked item shown in this area, whether or not it is affordable; only
            // this count decides whether the button is shown at all.
            amountUnlocked++;

            //Show the correct currency type notifier
            if (Currencies.CanAfford(def.CurrencyType, def.GetCurrentCost()) == true)
            {
                if (def.CurrencyType == CurrencyID.Premium)
                {
                    amountOneBuilderCanBuildPremium++;
                }
                else
                {
                    amountOneBuilderCanBuild++;
                }
            }
        }

        //Hide the build button completely if there is no builders for this home level
        if (amountUnlocked == 0)
        {
            // With no unlocked items the pips are left as they were, because the button itself is
            // hidden.
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton.SetActive(false);
            return;
        }

        Singleton<InLevel_UIEventHandler>.Instance.BuildButton.SetActive(true);
        // Standard currency takes priority: two affordable standard items and one affordable
        // premium item show the standard pip with "2" and hide the premium pip. The premium pip
        // only appears when no standard item is affordable.
        if (amountOneBuilderCanBuild == 0 && amountOneBuilderCanBuildPremium == 0)
        {
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton_Pip.SetActive(false);
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton_PremiumPip.SetActive(false);
        }
        else if (amountOneBuilderCanBuild > 0)
        {
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton_Pip.SetActive(true);
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton_PremiumPip.SetActive(false);
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton_PipCount.text = amountOneBuilderCanBuild.ToString();
        }
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton_Pip.SetActive(false);
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton_PremiumPip.SetActive(true);
            Singleton<InLevel_UIEventHandler>.Instance.BuildButton_PremiumPipCount.text = amountOneBuilderCanBuildPremium.ToString();
        }
    }

    public static void BuildMenuButtonPressed()
    {
        TriggerBuildMenu();
    }

    public static void ShowNoBuilders()
    {
        GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_NoBuilders_Title, ScriptLocalization.Script.Dialog_NoBuilders_Body);
    }

    public static void TriggerBuildMenu()
    {
        GameObject buildMenu = Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_Container.gameObject;

        // The first open creates the items; later opens refresh the existing ones.
        if (NGUI_MenuItems.Count == 0)
        {
            AddAllMenuItems();
        }
        else
        {
            UpdateAllMenuItems();
        }

        Component_NGUI_UITransition t = buildMenu.GetComponent<Component_NGUI_UITransition>();
        t.Show();

        // The spend banner is hidden at once, without its transition, whenever the menu opens.
        Singleton<InLevel_UIEventHandler>.Instance.Obj_BuildButtonSpendBannerTransitioner.HideImmediate();
    }

    public static void HideBuildMenu()
    {
        GameObject buildMenu = Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_Container.gameObject;
        Component_NGUI_UITransition t = buildMenu.GetComponent<Component_NGUI_UITransition>();

        t.Hide();
    }

    private static void AddAllMenuItems()
    {
        UIGrid grid = Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_Grid;

        Component_NGUI_BuildMenu_Scroll_Item pref;

        //Get all object defs that are allowed at this location
        List<BuildMenu_ItemDefinition> defs = new List<BuildMenu_ItemDefinition>();

        foreach (BuildMenu_ItemDefinition def in MenuItemDefinitions)
        {
            // A home area uses ShowInHomeMenu, and any area that is not a home uses
            // ShowInLevelMenu.
            if ((Game.Instance.CurrentLevel.Data.IsAHomeArea == true && def.ShowInHomeMenu == true) || (Game.Instance.CurrentLevel.Data.IsAHomeArea == false && def.ShowInLevelMenu == true))
            {
                defs.Add(def);
            }
        }

        GameObject obj;

        //Always show everything that is unlocked first
        foreach (BuildMenu_ItemDefinition def in defs)
        {
            // The three passes below add unlocked items first, then items ready to unlock, then
            // locked items, and that order becomes the grid order.
            if (!def.Unlocked == true)
            {
                continue;
            }

            // AddChild parents a new instance of the prefab under the grid, and SetInfo then fills
            // it from the definition.
            obj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
            pref = obj.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();

            pref.SetInfo(def);
            NGUI_MenuItems.Add(pref);
        }

        //Show all unlockable
        foreach (BuildMenu_ItemDefinition def in defs)
        {
            if (!def.ReadyToUnlock == true)
            {
                continue;
            }

            obj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
            pref = obj.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();

            pref.SetInfo(def);
            NGUI_MenuItems.Add(pref);
        }

        //Show all locked
        foreach (BuildMenu_ItemDefinition def in defs)
        {
            if (!def.Locked == true)
            {
                continue;
            }

            obj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
            pref = obj.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();

            pref.SetInfo(def);
            NGUI_MenuItems.Add(pref);
        }
    }

    private static void UpdateAllMenuItems()
    {
        // Only the existing items are updated, so the set and order of items stay as first built,
        // even if a definition's unlock state has changed since then.
        foreach (Component_NGUI_BuildMenu_Scroll_Item item in NGUI_MenuItems)
        {
            item.UpdateInfo();
        }
    }
}
