using I2.Loc;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Hands the store's answers to the game. A failed purchase shows the store's failure dialog. A
    /// paid one is recorded for the shop and for support, and goes to what it sells: the daily pass
    /// starts, the live event's offer and the alarm clock on offer are granted by their owners, a
    /// premium land opens, and a pack's gems and a bundle's items arrive. A restored purchase that
    /// the shop has no record of is granted as a paid one.
    /// </summary>
    public static class GGIAPStoreHelper
    {
        public static void Init()
        {
            Billing.PurchaseSucceeded -= OnPurchaseSucceeded;
            Billing.PurchaseSucceeded += OnPurchaseSucceeded;
            Billing.PurchaseFailed -= OnPurchaseFailed;
            Billing.PurchaseFailed += OnPurchaseFailed;
            Billing.PurchaseRestored -= OnPurchaseRestored;
            Billing.PurchaseRestored += OnPurchaseRestored;
        }

        static void OnPurchaseFailed(PremiumCurrencyPackDefinition packDef)
        {
            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Fail_Title, ScriptLocalization.Script.Dialog_Purchase_Fail_Body);
        }

        static void OnPurchaseRestored(PremiumCurrencyPackDefinition packDef)
        {
            if (!ShopSaveManager.HardCoinEverPurchased(packDef))
            {
                OnPurchaseSucceeded(packDef);
            }
        }

        static void OnPurchaseSucceeded(PremiumCurrencyPackDefinition packDef)
        {
            ShopSaveManager.HardCoinPurchased(packDef);
            InnerMetrics.NumPurchasesMade++;
            InnerMetrics.MostRecentSpend = TimeStamp.Current;
            if (packDef.IsSubscription)
            {
                DailyPass.Begin(packDef);
            }
            else if (packDef == PremiumCurrencyPackDefinition.GetTimedEventOffer())
            {
                Singleton<GGEventManager>.Instance.OnPurchaseEventOffer();
            }
            else if (GGAlarmClockManager.CurrentClock != null && packDef.ProductID == GGAlarmClockManager.CurrentClock.iapId)
            {
                GGAlarmClockManager.OnClockPurchased();
            }
            else if (packDef == PremiumCurrencyPackDefinition.GetPremiumLandDefinition())
            {
                // Bought away from the camp, a land opens on the next visit (Component_FogArea).
                if (Game.InAHomeArea)
                {
                    Singleton<InLevel_UIEventHandler>.Instance.CompletePremiumLandPurchase();
                }
            }
            else if (packDef == PremiumCurrencyPackDefinition.GetPremiumLand2Definition())
            {
                if (Game.InAHomeArea)
                {
                    Singleton<InLevel_UIEventHandler>.Instance.CompletePremiumLandPurchase2();
                }
            }
            else
            {
                if (packDef.NumberOfGems > 0)
                {
                    Currencies.Credit(CurrencyID.Premium, packDef.NumberOfGems, EnumEconEarnType.IAP, null, null, packDef.ProductID);
                    InnerMetrics.GemsPurchased += packDef.NumberOfGems;
                    UnityCustomEventSender.MatchDragons_GemPurchase(InnerMetrics.NumPurchasesMade, packDef.NumberOfGems);
                }
                GiveBundleItems(packDef.BundleID);
            }
        }

        /// <summary>
        /// A bundle's items land on the camp's board; bought elsewhere, they wait to be brought home.
        /// </summary>
        static void GiveBundleItems(string bundleID)
        {
            BundleData bundle = GGServices.GetBundleManager().GetBundles().Find(b => b.ID == bundleID);
            if (bundle == null)
            {
                return;
            }
            foreach (BundleItem item in bundle.BundleItems)
            {
                if (Game.InAHomeArea)
                {
                    DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(item.BundleItemID));
                }
                else
                {
                    SaveLoad.AddItemToSavedBringHomeRewards(item.BundleItemID);
                }
            }
        }
    }
}
