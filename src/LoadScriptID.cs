/// <summary>
/// The parts of loading, each worth one share of the progress bar. The load steps are numbered
/// as Game.InitializeNextScript tests them, from 1 up (17, the egg nest chest map, it tests by
/// number), so that the steps run in that order and 20, the first number with no step, ends
/// them. The parts from Billing on have no step: Game.Coroutine_LoadGameData runs them itself.
/// </summary>
public enum LoadScriptID
{
    ABTest = 0,
    Globals = 1,
    TomeTips = 2,
    PrimeTilesets = 3,
    Currencies = 4,
    LootTables = 5,
    MatchRecipes = 6,
    MatchObjectDefinitions = 7,
    ProjectileDefinitions = 8,
    MonsterDefinitions = 9,
    EnemyDefinitions = 10,
    EnemyScenarioDefinitions = 11,
    LevelData = 12,
    BuildMenu_ItemDefinitions = 13,
    ShopMenu_ItemDefinitions = 14,
    Goals = 15,
    Shouts = 16,
    RetentionChests = 18,
    MatchRecipeCleanup = 19,
    Billing,
    LoadPlayerData,
    LoadAllOwnedMonsters,
    LoadTutorial,
    LoadObjectDefState,
    LoadInnerMetrics,
    LoadSettings,
    Events,
}
