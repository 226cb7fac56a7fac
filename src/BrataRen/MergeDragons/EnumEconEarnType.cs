namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Where premium currency came from, as analytics reports it.
    /// </summary>
    public enum EnumEconEarnType
    {
        IAP,
    }
}
