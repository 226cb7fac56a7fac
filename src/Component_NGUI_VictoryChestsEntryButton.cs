using System;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The HUD button to the victory chests, shown after a level is won while the chests are on. It
/// shows how many chests are waiting and each of the three slots: its chest and whether a tap
/// starts its timed unlock (while no other chest unlocks), how long it has left, or that it is
/// ready. A tap on a ready chest collects it: it waits to go home, and the camp drops it on the
/// board.
/// </summary>
public class Component_NGUI_VictoryChestsEntryButton : Singleton<Component_NGUI_VictoryChestsEntryButton>
{
    public UILabel m_chestCountLabel;
    public UILabel m_slot1Label;
    public UILabel m_slot2Label;
    public UILabel m_slot3Label;

    // The chest unlocking, which is told ready once its time is up.
    private VictoryChestVO m_chestUnlocking;

    public static void ShowChestHUD(bool show)
    {
        Component_NGUI_VictoryChestsEntryButton button = Instance;
        button.m_chestCountLabel.text = VictoryChestManager.NumberOfOccupiedSlots().ToString();
        button.gameObject.SetActive(show && VictoryChestManager.FeatureIsActive());
    }

    void OnEnable()
    {
        VictoryChestManager.UpdatedChests += Refresh;
        Refresh();
    }

    void OnDisable()
    {
        VictoryChestManager.UpdatedChests -= Refresh;
    }

    void Update()
    {
        if (m_chestUnlocking == null) { return; }

        if (m_chestUnlocking.IsReady())
        {
            m_chestUnlocking = null;
            VictoryChestManager.ChestIsNowReady();
        }
        else
        {
            Refresh();
        }
    }

    public void Event_Slot1Pressed() { SlotPressed(0); }
    public void Event_Slot2Pressed() { SlotPressed(1); }
    public void Event_Slot3Pressed() { SlotPressed(2); }

    private void SlotPressed(int index)
    {
        VictoryChestVO chest = VictoryChestManager.chestsInventory[index];
        if (chest.IsReady())
        {
            SaveLoad.AddItemToSavedBringHomeRewards(chest.m_chestPrefabName);
            VictoryChestManager.CollectChest(index);
        }
        else if (chest.m_chestPrefabName != VictoryChestVO.k_Empty && !chest.m_hasStartedUnlocking && VictoryChestManager.CanStartUnlocking())
        {
            VictoryChestManager.StartUnlocking(index);
        }
    }

    private void Refresh()
    {
        m_chestCountLabel.text = VictoryChestManager.NumberOfOccupiedSlots().ToString();
        m_chestUnlocking = VictoryChestManager.GetChestCurrentlyUnlocking();
        UILabel[] labels = { m_slot1Label, m_slot2Label, m_slot3Label };
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].text = SlotText(VictoryChestManager.chestsInventory[i]);
        }
    }

    private static string SlotText(VictoryChestVO chest)
    {
        if (chest.m_chestPrefabName == VictoryChestVO.k_Empty) { return string.Empty; }

        string state = ScriptLocalization.Script.TapToUnlock;
        if (chest.IsReady())
        {
            state = ScriptLocalization.Script.Chest_Ready;
        }
        else if (chest.m_hasStartedUnlocking || !VictoryChestManager.CanStartUnlocking())
        {
            state = VictoryChestManager.FormatTimeSpanWithUnits(TimeSpan.FromSeconds(chest.TimeToUnlockInSeconds()));
        }
        return MatchObjectDefinition.Definitions[chest.m_chestPrefabName].Name + "\n" + state;
    }
}
