/// <summary>
/// A dragon's kind. RANDOM is not a kind a dragon has; it asks for any kind in a search.
/// </summary>
public enum MonsterTypeID
{
    Normal,
    RANDOM,
}
