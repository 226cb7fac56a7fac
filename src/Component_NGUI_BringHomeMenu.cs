using System.Collections.Generic;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
using UnityEngine;

/// <summary>
/// The menu after a won level that lists the rewards taken home: the reward eggs the level's info
/// panel shows. Each one listed joins the saved bring-home rewards, which the menu's Done button
/// (InLevel_UIEventHandler.DoneWithBringHomeMenuClicked) writes to disk; the world map's loot
/// button then counts them until the camp takes them.
/// </summary>
public class Component_NGUI_BringHomeMenu : MonoBehaviour
{
    static List<MatchObjectDefinition> s_selectedRewards = new List<MatchObjectDefinition>();

    public static void TriggerBringHomeMenu()
    {
        InLevel_UIEventHandler ui = Singleton<InLevel_UIEventHandler>.Instance;
        LevelData data = Game.Instance.CurrentLevel.Data;

        // As on the info panel, the rare egg takes the third place only while the retention
        // chests are off.
        MatchObjectDefinition thirdReward = data.RareRewardEgg != null && !MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED ? data.RareRewardEgg : data.FreeReward_Chance2;

        s_selectedRewards.Clear();
        foreach (MatchObjectDefinition def in new[] { data.FreeRewardEgg, data.FreeReward_Chance1, thirdReward })
        {
            if (def == null)
            {
                continue;
            }
            GameObject row = new GameObject("RewardScrollItem_" + def.PrefabName);
            row.transform.SetParent(ui.BringHomeMenu_Grid.transform, false);
            row.AddComponent<Component_NGUI_RewardScrollItem>().SetInfo(def, RewardTierID.Normal, true);
            s_selectedRewards.Add(def);
            SaveLoad.AddItemToSavedBringHomeRewards(def.PrefabName);
        }
        // With the retention chests on, the win also brings the level's victory chest for the
        // player's tier, as the info panel showed it, while a slot is free.
        if (MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED && data.FreeRewardEgg != null && VictoryChestManager.IsThereFreeSpace())
        {
            VictoryChestManager.AddNewChestToInventory(data.TimedChests_BasicSize[VictoryChestManager.GetCurrentTierIndex()]);
        }
        ui.BringHomeMenu_Grid.Reposition();
        ui.BringHomeMenu_SelectedObjectCount.text = s_selectedRewards.Count.ToString();
        ui.BringHomeMenu_Container.gameObject.SetActive(true);
    }

    public static void TrackSelectedPurchases()
    {
        foreach (MatchObjectDefinition def in s_selectedRewards)
        {
            GGAnalyticsHelper.SendStoreFunnelEvent("BringHomeMenu", "selected", def, 0, Game.Instance.CurrentLevel.ID);
        }
    }

    public static void HideMenu()
    {
        InLevel_UIEventHandler ui = Singleton<InLevel_UIEventHandler>.Instance;
        foreach (Transform row in ui.BringHomeMenu_Grid.transform)
        {
            Destroy(row.gameObject);
        }
        ui.BringHomeMenu_Container.gameObject.SetActive(false);
    }

    /// <summary>
    /// The rewards listed belong to the level left.
    /// </summary>
    public static void SceneChangeCleanup()
    {
        s_selectedRewards.Clear();
    }
}
