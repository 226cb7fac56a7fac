// Stand-in for the game's helper over the store's in-app purchases (Unity IAP): it hands the store's answers to
// the game. A failed purchase shows the store's failure dialog. What was sold is recorded for the shop, and a gem
// pack credits its gems, the daily pass starts, the live event's offer and the alarm clock on offer are granted by
// their owners.
using I2.Loc;

namespace BrataRen.MergeDragons
{
    public static class GGIAPStoreHelper
    {
        public static void Init()
        {
            Billing.PurchaseSucceeded -= OnPurchaseSucceeded;
            Billing.PurchaseSucceeded += OnPurchaseSucceeded;
            Billing.PurchaseFailed -= OnPurchaseFailed;
            Billing.PurchaseFailed += OnPurchaseFailed;
        }

        static void OnPurchaseFailed(PremiumCurrencyPackDefinition packDef)
        {
            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Fail_Title, ScriptLocalization.Script.Dialog_Purchase_Fail_Body);
        }

        static void OnPurchaseSucceeded(PremiumCurrencyPackDefinition packDef)
        {
            ShopSaveManager.HardCoinPurchased(packDef);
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
            else
            {
                Currencies.Credit(CurrencyID.Premium, packDef.NumberOfGems, EnumEconEarnType.IAP, null, null, packDef.ProductID);
            }
        }
    }
}
