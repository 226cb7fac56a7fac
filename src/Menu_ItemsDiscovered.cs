using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card that presents an object the player has made for the first time: its icon, name, level
/// and description. New discoveries wait in NewDiscoveryList, oldest first, while the HUD's
/// discovery button shows; closing the card marks the object found and takes it off the list.
/// </summary>
public class Menu_ItemsDiscovered : MonoBehaviour
{
    public static List<MatchObjectDefinition> NewDiscoveryList = new List<MatchObjectDefinition>();

    public Component_NGUI_DrawnObjectIcon m_itemIcon;
    public UILabel m_nameLabel;
    public UILabel m_levelLabel;
    public UILabel m_descriptionLabel;

    MatchObjectDefinition m_shownDefinition;

    /// <summary>
    /// An object made for the first time joins the list, and the HUD's discovery button shows.
    /// </summary>
    public static void ObjectMade(MatchObjectDefinition definition)
    {
        if (definition.m_discoveryState != DiscoveryItemStateID.Undiscovered) { return; }

        definition.m_discoveryState = DiscoveryItemStateID.JustDiscoveredAndUnlockable;
        NewDiscoveryList.Add(definition);
        if (Game.InLevelOrHome) { Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility(); }
    }

    /// <summary>
    /// Discovery, the only kind of menu, shows a new object.
    /// </summary>
    public void ShowFor(MatchObjectDefinition definition, DiscoveryMenuTypeID menuType)
    {
        m_shownDefinition = definition;
        DrawnObject.CreateIcon_ForNGUI(definition.Prefab, m_itemIcon, true);
        m_nameLabel.text = definition.Name;
        m_levelLabel.text = definition.GetVisibleLevelText();
        m_descriptionLabel.text = definition.DescriptionShort_Base;
        gameObject.SetActive(true);
    }

    public void Event_Close()
    {
        gameObject.SetActive(false);
        m_shownDefinition.m_discoveryState = DiscoveryItemStateID.Discovered;
        NewDiscoveryList.Remove(m_shownDefinition);
        Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
    }
}
