using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// The event gacha's shop on an event level: what the next spin costs, in the event currency,
/// shown with the currency's icon (0 while the free spin is due), and a slot wheel for each prize.
/// A spin turns every wheel; the prize's wheel stops on its winning face, and when the last wheel
/// stops the prize is given.
/// </summary>
public class Component_NGUI_Gacha : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_currencyIcon;
    public UILabel m_spinCostLabel;
    public UIGrid m_slotGrid;

    GGGachaDefinition m_gachaDefinition;
    List<Component_NGUI_LiveEvent_RewardDisc_Slot> m_slots = new List<Component_NGUI_LiveEvent_RewardDisc_Slot>();
    bool m_spinning;

    public void Init(string resourceId, GGGachaDefinition gachaDefinition)
    {
        m_gachaDefinition = gachaDefinition;
        m_spinCostLabel.text = gachaDefinition.spinCost.ToString();
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(resourceId), m_currencyIcon, false);

        foreach (Component_NGUI_LiveEvent_RewardDisc_Slot slot in m_slots)
        {
            Destroy(slot.gameObject);
        }
        m_slots.Clear();
        for (int i = 0; i < gachaDefinition.prizeIds.Length; i++)
        {
            GameObject slotObj = new GameObject("GachaSlot_" + i);
            slotObj.transform.SetParent(m_slotGrid.transform, false);
            Component_NGUI_LiveEvent_RewardDisc_Slot slot = slotObj.AddComponent<Component_NGUI_LiveEvent_RewardDisc_Slot>();
            slot.tier = i;
            slot.SetRewardIcon(gachaDefinition.prizeIds[i]);
            m_slots.Add(slot);
        }
        m_slotGrid.Reposition();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        ShowSpinCost();
    }

    void ShowSpinCost()
    {
        m_spinCostLabel.text = Singleton<GGEventManager>.Instance.IsFreeGachaDue() ? "0" : m_gachaDefinition.spinCost.ToString();
    }

    /// <summary>
    /// Does nothing while the wheels turn, or when the player can't pay.
    /// </summary>
    public void Event_Spin()
    {
        if (m_spinning || !Singleton<GGEventManager>.Instance.PayForGachaSpin(m_gachaDefinition.spinCost))
        {
            return;
        }
        m_spinning = true;
        ShowSpinCost();

        int prize = Random.Range(0, m_slots.Count);
        for (int i = 0; i < m_slots.Count; i++)
        {
            // Each later wheel turns longer, so the last one stops last.
            System.Action onSpinComplete = null;
            if (i == m_slots.Count - 1)
            {
                onSpinComplete = () => GivePrize(prize);
            }
            m_slots[i].SpinTheWheel(i == prize ? 0 : 1, onSpinComplete, i);
        }
    }

    void GivePrize(int prize)
    {
        m_spinning = false;
        Singleton<GGEventManager>.Instance.GiveGachaPrize(m_gachaDefinition.prizeIds[prize]);
    }

    public void Event_Close()
    {
        gameObject.SetActive(false);
    }
}
