using BrataRen.MergeDragons;

/// <summary>
/// The shop's lasting records: star unlocks the player activated, packs bought with real money,
/// event offers bought and glass-case duplicates bought. Each record is a flag in the device's
/// data store, written through at once.
/// </summary>
public static class ShopSaveManager
{
    const string k_keyPrefix = "shop/";

    static bool Has(string i_key)
    {
        return GGServices.GetDB().GetBool(k_keyPrefix + i_key, false);
    }

    static void Record(string i_key)
    {
        GGServices.GetDB().SetBool(k_keyPrefix + i_key, true, true);
    }

    public static void NewUnlockActivated(string saveID)
    {
        Record("unlock/" + saveID);
    }

    public static bool DidPlayerActivateUnlock(string saveID)
    {
        return Has("unlock/" + saveID);
    }

    public static void HardCoinPurchased(PremiumCurrencyPackDefinition packDef)
    {
        Record("iap/" + packDef.ProductID);
    }

    public static bool HardCoinEverPurchased(PremiumCurrencyPackDefinition packDef)
    {
        return Has("iap/" + packDef.ProductID);
    }

    public static void EventTimedOfferPurchased(string offerID)
    {
        Record("eventoffer/" + offerID);
    }

    public static bool DidPurchaseEventTimedOffer(string offerID)
    {
        return Has("eventoffer/" + offerID);
    }

    public static void PurchasedProgressionDupe(string timerID)
    {
        Record("dupe/" + timerID);
    }
}
