using System.Collections.Generic;

/// <summary>
/// Where Android's back button leads. It first closes the modal showing. In a level it leaves for
/// the world map. On the world map it goes back into the last level that the player left for the
/// map with the world map button (the back path holds those, the latest on top), and with none
/// left it asks to quit.
/// </summary>
public class AndroidBackPathItem
{
    private static Stack<string> s_levelIDs = new Stack<string>();

    public static void AddLevel(string levelID)
    {
        s_levelIDs.Push(levelID);
    }

    public static void ResetAndInitStack()
    {
        s_levelIDs.Clear();
    }

    public static void AndroidBackButtonPressed()
    {
        if (GuiManager.TryCloseModalShowing()) { return; }

        if (Game.GameState == GameStateID.InLevel)
        {
            Game.Instance.Request_LoadWorldMap();
        }
        else if (s_levelIDs.Count > 0)
        {
            WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(s_levelIDs.Pop(), true, null, null);
        }
        else
        {
            Game.Instance.Quit();
        }
    }
}
