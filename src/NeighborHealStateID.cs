/// <summary>
/// The steps of a neighbor healer, in the order it goes through them; Component_NeighborHealer
/// compares them by that order.
/// </summary>
public enum NeighborHealStateID
{
    INACTIVE,
    CountDownBeforeVFX,
    PlayVFX,
    CountDownToHeal,
    Done,
}
