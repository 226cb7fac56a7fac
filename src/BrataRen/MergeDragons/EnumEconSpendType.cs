namespace BrataRen.MergeDragons
{
    /// <summary>
    /// What premium currency was spent on, as analytics reports it.
    /// </summary>
    public enum EnumEconSpendType
    {
        BUY_ITEM,
        DUPLICATE,
        DOUBLE_REWARD
    }
}
