/// <summary>
/// What the game is doing. It starts in SCENE_SWITCH, while the game data loads.
/// </summary>
public enum GameStateID
{
    SCENE_SWITCH,
    LoadingWorldMap,
    WorldMap,
    LoadingLevel,
    InLevel,
}
