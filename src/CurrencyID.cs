/// <summary>
/// The currencies the player holds. Coins and Stone have their own bars in the HUD, Premium is
/// gems and Energy is the chalice that pays for entering levels.
/// </summary>
public enum CurrencyID
{
    Coins,
    Stone,
    Premium,
    Energy,
}
