/// <summary>
/// Which finish of a level a reward belongs to: any win, an elite win or an exalted win.
/// </summary>
public enum RewardTierID
{
    Normal,
    Elite,
    Exalted,
}
