/// <summary>
/// The Unity scenes, by their scene names. SCENE_SWITCH stands for no scene while one is loading.
/// </summary>
public enum SceneID
{
    SCENE_SWITCH,
    Scene_WorldMap,
    Scene_Level,
}
