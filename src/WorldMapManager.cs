using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map and its level markers. The markers are laid out from the level sheet, one for
/// each level or camp in sheet order, each level unlocking the next; the camp is unlocked by the
/// level that the camp countdown counts to (Component_NGUI_ToUnlockCamp.k_levelIDThatUnlocksCamp).
/// A challenge row goes on the marker of the level whose ID its own extends ("Level_X_Challenge" on
/// "Level_X"); event levels have no marker, as the event button enters them. A marker shows once it
/// starts visible or the marker that unlocks it has been completed.
/// </summary>
public class WorldMapManager : Singleton<WorldMapManager>
{
    public static string SaveFileName { get { return "WorldMap.txt"; } }

    [HideInInspector]
    public List<WorldMapLocation> WorldMapLocations = new List<WorldMapLocation>();

    void Awake()
    {
        var challengeIDs = new Dictionary<string, string>();
        foreach (LevelData data in LevelDataManager.LevelData.Values)
        {
            if (data.IsChallenge) { challengeIDs[data.LevelID.Substring(0, data.LevelID.LastIndexOf('_'))] = data.LevelID; }
        }

        WorldMapLocation previous = null, camp = null;
        foreach (LevelData data in LevelDataManager.LevelData.Values)
        {
            if (data.IsChallenge || data.IsEventLevel) { continue; }

            // Made inactive so that the marker wakes with its level set; waking adds it to
            // WorldMapLocations.
            GameObject marker = new GameObject(data.LevelID);
            marker.SetActive(false);
            WorldMapLocation location = marker.AddComponent<WorldMapLocation>();
            location.m_levelID = data.LevelID;
            string challengeID;
            location.m_challengeLevelID = challengeIDs.TryGetValue(data.LevelID, out challengeID) ? challengeID : string.Empty;
            location.MainIcon.AddComponent<SpriteRenderer>();
            marker.SetActive(true);

            if (data.IsAHomeArea) { camp = location; continue; }
            if (previous != null) { previous.m_unlocks.Add(location); }
            previous = location;
        }
        GetLocationForLevelID(Component_NGUI_ToUnlockCamp.k_levelIDThatUnlocksCamp).m_unlocks.Add(camp);
    }

    /// <summary>
    /// Shows the markers unlocked and brings the map's HUD up to date, then marks a level just
    /// completed for the first time and, after a win, asks for a rating or else for notifications.
    /// </summary>
    public void WorldFinishedLoading()
    {
        foreach (WorldMapLocation location in WorldMapLocations)
        {
            foreach (WorldMapLocation unlocked in location.m_unlocks)
            {
                unlocked.UnlockedOnMap |= location.ShouldShowChildrenOnMap();
            }
            location.UnlockedOnMap |= location.StartsVisibleOnMap();
        }
        foreach (WorldMapLocation location in WorldMapLocations)
        {
            location.gameObject.SetActive(location.UnlockedOnMap);
            location.UpdateDeadState();
        }
        Singleton<WorldMap_UIEventHandler>.Instance.UpdateUI();

        Game game = Game.Instance;
        if (game.m_levelIDJustCompletedForFirstTime != string.Empty)
        {
            WorldMapLocation completed = GetLocationForLevelID(game.m_levelIDJustCompletedForFirstTime);
            if (completed != null) { completed.AddNewlyCompletedParticles(); }
            game.m_levelIDJustCompletedForFirstTime = string.Empty;
        }
        if (game.m_levelJustWon != string.Empty)
        {
            game.m_levelJustWon = string.Empty;
            if (!game.TryShowRatingDialog()) { game.TryAskForNotificationPermission(); }
        }
    }

    /// <summary>
    /// The marker of a level or of its challenge; null when none has it.
    /// </summary>
    public WorldMapLocation GetLocationForLevelID(string levelID)
    {
        foreach (WorldMapLocation location in WorldMapLocations)
        {
            if (location.m_levelID == levelID || location.m_challengeLevelID == levelID) { return location; }
        }
        return null;
    }

    /// <summary>
    /// A tap on a marker opens the level's info panel, unless a modal is showing over the map.
    /// </summary>
    public void LevelClicked(string levelID)
    {
        if (Game.NumModalsShowingOnWorldMap > 0) { return; }

        Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanel.ShowForLevel(levelID);
    }

    /// <summary>
    /// Charges the level's energy and enters it. The cost is the one the info panel shows: going
    /// back into a level in progress costs one more for each time it was left unfinished, and no
    /// cost is above the energy cap. Without the energy the player is offered a refill, if asked.
    /// </summary>
    public static void TryEnterLevelAndChargeProperEnergyCost(string levelID, bool offerRefillIfShort, Component_NGUI_UITransition transitioner, WorldMapLocation location)
    {
        LevelData data = LevelDataManager.LevelData[levelID];
        int cost = data.EnergyCost;
        if (cost > 0 && Level.LevelSaveFileExists(levelID)) { cost += data.TimesExitedWithoutEnd; }
        cost = Mathf.Min(cost, Currencies.CurrencyCaps[CurrencyID.Energy]);

        if (!Currencies.CanAfford(CurrencyID.Energy, cost))
        {
            if (offerRefillIfShort) { Currencies.ShowRefillEnergyDialog(); }
            return;
        }

        Currencies.Charge(CurrencyID.Energy, cost);
        if (transitioner != null) { transitioner.Hide(); }
        Game.Instance.LoadLevel(levelID);
    }
}
