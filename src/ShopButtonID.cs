/// <summary>
/// Which in-level shop was opened: the chest shop or the egg shop. NONE before either is opened.
/// </summary>
public enum ShopButtonID
{
    NONE,
    ChestShop,
    EggShop,
}
