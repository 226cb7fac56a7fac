/*
 * Backs the HUD button that opens the discovery menu for the first entry in
 * Menu_ItemsDiscovered.NewDiscoveryList. Instance resolves through the in-level UI handler, so it
 * is null when there is no current level or the game is not in a level or home. WantsToShow
 * reports whether that queue has entries while the level is playing.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class HUD_Button_Discovery : MonoBehaviour
{
    private static List<MatchObjectDefinition> DiscoveryList
    {
        get { return Menu_ItemsDiscovered.NewDiscoveryList; }
    }
    public static HUD_Button_Discovery Instance
    {
        get
        {
            if (Game.Instance.CurrentLevel == null)
                return null;
            if (!Game.InLevelOrHome)
                return null;
            return Singleton<InLevel_UIEventHandler>.Instance.DiscoveryHudButton;
        }
    }
    public static GameObject DiscoveryButtonObj
    {
        get
        {
            if (Instance == null)
                return null;
            return Instance.gameObject;
        }
    }
    public bool IsShowing {
        get {
            return this.gameObject.activeSelf;
        }
    }

    public void Pressed()
    {
        // An empty queue on press is reported as an error, and the button hides itself instead of
        // indexing element zero.
        if (DiscoveryList.Count == 0)
        {
            GuiManager.ErrorMessage("The Discovery button was showing, but the Discovery Queue is empty! Inconcievable!");
            this.gameObject.SetActive(false);
            return;
        }

        Singleton<InLevel_UIEventHandler>.Instance.DiscoveryMenu.ShowFor(DiscoveryList[0], DiscoveryMenuTypeID.Discovery);
    }

    public bool WantsToShow()
    {
        if (Game.Instance.CurrentLevel == null || !Game.InLevelOrHome)
            return false;
        if (Game.Instance.CurrentLevel.State != LevelStateID.Playing)
            return false;

        return Menu_ItemsDiscovered.NewDiscoveryList.Count > 0;
    }
}
