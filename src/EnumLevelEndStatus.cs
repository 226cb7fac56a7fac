/// <summary>
/// How the player left a level without finishing it: back to the camp or out to the world map.
/// </summary>
public enum EnumLevelEndStatus
{
    CAMP,
    LEAVE,
}
