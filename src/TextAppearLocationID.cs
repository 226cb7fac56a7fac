/// <summary>
/// Where floating text appears against the object it is about.
/// </summary>
public enum TextAppearLocationID
{
    Above,
    Right,
    OverlapObject,
}
