/// <summary>
/// The group a shop item's cost grows with: every object of the category on the board raises it.
/// </summary>
public enum CategoryID
{
    None,
    Chests,
    Eggs,
}
