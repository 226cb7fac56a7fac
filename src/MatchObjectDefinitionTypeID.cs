/// <summary>
/// Which kind of definition a board object has: a plain item, a dragon or an enemy.
/// </summary>
public enum MatchObjectDefinitionTypeID
{
    Item,
    Monster,
    Enemy,
}
