/// <summary>
/// Why the discovery menu shows an object: Discovery is a new object the player has just made.
/// </summary>
public enum DiscoveryMenuTypeID
{
    Discovery,
}
