using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
using UnityEngine;

/// <summary>
/// The HUD button to the victory chests, shown after a level is won while the chests are on. It
/// shows how many chests are waiting.
/// </summary>
public class Component_NGUI_VictoryChestsEntryButton : Singleton<Component_NGUI_VictoryChestsEntryButton>
{
    public UILabel m_chestCountLabel;

    public static void ShowChestHUD(bool show)
    {
        Component_NGUI_VictoryChestsEntryButton button = Instance;
        button.m_chestCountLabel.text = VictoryChestManager.NumberOfOccupiedSlots().ToString();
        button.gameObject.SetActive(show && VictoryChestManager.FeatureIsActive());
    }
}
