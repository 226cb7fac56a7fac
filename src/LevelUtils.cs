using BrataRen.MergeDragons;

/// <summary>
/// Ending a level that was left unfinished, and the stats of the level being played.
/// </summary>
public static class LevelUtils
{
    /// <summary>
    /// What happened in the level being played; reset on every scene change.
    /// </summary>
    public static LevelStats Stats = new LevelStats();

    /// <summary>
    /// A level left for the world map counts as exited without an end; a camp left keeps its
    /// stats for the world map.
    /// </summary>
    public static void EndLevel( Level level, EnumLevelEndStatus status )
    {
        if( status == EnumLevelEndStatus.LEAVE ) {
            level.Data.TimesExitedWithoutEnd++;
        } else {
            level.UpdateHomeStats();
        }
    }
}
