/// <summary>
/// How a sound bundle picks its clip: any clip at random, or the clip that matches the item's level.
/// </summary>
public enum BundlePlayTypeID
{
    Random,
    BasedOnItemLevel,
}
