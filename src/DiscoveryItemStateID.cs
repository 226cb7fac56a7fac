/// <summary>
/// How far the player has got with finding an object: never seen, found just now and not yet
/// looked at, or found.
/// </summary>
public enum DiscoveryItemStateID
{
    Undiscovered,
    JustDiscoveredAndUnlockable,
    Discovered,
}
