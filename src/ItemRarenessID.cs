/// <summary>
/// How rare an object is, from least to most; anything above Uncommon counts as rare.
/// </summary>
public enum ItemRarenessID
{
    Common,
    Uncommon,
    Rare,
    UltraRare,
    Epic,
}
