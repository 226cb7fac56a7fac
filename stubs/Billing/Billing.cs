// Stand-in for the game's Billing class over the store's in-app purchases (Google Play billing). There is no store
// account here, so the store answers unpaid: a purchase is reported to PurchaseFailed and a restore finds nothing.
// Only a test's own call to SetPaid(true) makes the store answer paid; a paid purchase is reported to
// PurchaseSucceeded.
using System;

public class Billing
{
    static bool s_paid;

    public static Billing Instance { get; private set; }

    /// <summary>True once the store is connected (Initialize).</summary>
    public static bool Ready
    {
        get { return Instance != null; }
    }

    public static event Action<PremiumCurrencyPackDefinition> PurchaseSucceeded;
    public static event Action<PremiumCurrencyPackDefinition> PurchaseFailed;

    public static void Initialize()
    {
        Instance = new Billing();
    }

    /// <summary>For tests: whether the store answers purchases and restores as paid.</summary>
    public static void SetPaid(bool paid)
    {
        s_paid = paid;
    }

    public void TryMakePurchase(PremiumCurrencyPackDefinition packDef)
    {
        Action<PremiumCurrencyPackDefinition> result = s_paid ? PurchaseSucceeded : PurchaseFailed;
        if (result != null)
        {
            result(packDef);
        }
    }

    public void RestorePurchases(Action<bool> onComplete)
    {
        onComplete(s_paid);
    }
}
