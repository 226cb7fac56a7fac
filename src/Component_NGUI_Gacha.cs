using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// The event gacha's shop on an event level: what a spin costs, in the event currency, shown with
/// the currency's icon.
/// </summary>
public class Component_NGUI_Gacha : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_currencyIcon;
    public UILabel m_spinCostLabel;

    public void Init(string resourceId, GGGachaDefinition gachaDefinition)
    {
        m_spinCostLabel.text = gachaDefinition.spinCost.ToString();
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(resourceId), m_currencyIcon, false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Event_Close()
    {
        gameObject.SetActive(false);
    }
}
