/// <summary>
/// Where a level is in its life: loading, being played, won or lost.
/// </summary>
public enum LevelStateID
{
    Loading,
    Playing,
    Complete,
    Defeat,
}
