/// <summary>
/// Why a board object left the board.
/// </summary>
public enum DeathReasonID
{
    Destroyed,
    Merged,
    Killed,
    PurposeFulfilled,
    UnSummoned,
}
