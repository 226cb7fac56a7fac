// Stand-in for the game's Billing class over the store's in-app purchases (Google Play billing). There is no store
// account here, so the store answers unpaid: a purchase is reported to PurchaseFailed. Only a test's own call to
// SetPaid(true) makes the store answer paid; a paid purchase is reported to PurchaseSucceeded, and the store records
// what the player then owns (a product sold once, or a subscription) in Store.txt in the data folder. A restore goes
// through and reports each product so recorded to PurchaseRestored: unpaid, there is none.
using System;
using System.IO;
using UnityEngine;

public class Billing
{
    const string k_fileName = "Store.txt";

    static bool s_paid;

    public static Billing Instance { get; private set; }

    /// <summary>True once the store is connected (Initialize).</summary>
    public static bool Ready
    {
        get { return Instance != null; }
    }

    public static event Action<PremiumCurrencyPackDefinition> PurchaseSucceeded;
    public static event Action<PremiumCurrencyPackDefinition> PurchaseFailed;
    public static event Action<PremiumCurrencyPackDefinition> PurchaseRestored;

    static string OwnedFile
    {
        get { return Path.Combine(Application.persistentDataPath, k_fileName); }
    }

    public static void Initialize()
    {
        Instance = new Billing();
    }

    /// <summary>For tests: whether the store answers purchases as paid.</summary>
    public static void SetPaid(bool paid)
    {
        s_paid = paid;
    }

    public void TryMakePurchase(PremiumCurrencyPackDefinition packDef)
    {
        if (s_paid && (packDef.LimitToOne || packDef.IsSubscription))
        {
            File.AppendAllLines(OwnedFile, new[] { packDef.ProductID });
        }
        Action<PremiumCurrencyPackDefinition> result = s_paid ? PurchaseSucceeded : PurchaseFailed;
        if (result != null)
        {
            result(packDef);
        }
    }

    public void RestorePurchases(Action<bool> onComplete)
    {
        foreach (string productID in File.Exists(OwnedFile) ? File.ReadAllLines(OwnedFile) : new string[0])
        {
            if (PurchaseRestored != null)
            {
                PurchaseRestored(PremiumCurrencyPackDefinition.DefinitionMap[productID]);
            }
        }
        onComplete(true);
    }
}
