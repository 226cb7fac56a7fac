using System;
using BrataRen.Framework.Services.Timing;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The alarm clock bonus: while the "sttg/alarmbonusenabled" setting is on, entering the camp
    /// offers an alarm clock for a limited time. Each clock bought makes the dragons sleep less;
    /// the total is kept in the device's data store.
    /// </summary>
    public static class GGAlarmClockManager
    {
        const string k_productID = "alarm_bonus";
        const string k_sleepReductionKey = "alarm/sleepreduction";
        const string k_offerTimerID = "alarm_clock_offer";
        const int k_offerSeconds = 180;
        const int k_offerSleepReduction = 10;
        const int k_offerDiscount = 50;

        /// <summary>
        /// The clock on offer now; null when none is, or once it was bought.
        /// </summary>
        public static GGAlarmClock CurrentClock;

        /// <summary>
        /// How much (percent) less the dragons sleep from the clocks bought so far.
        /// </summary>
        public static int GetSleepReduction()
        {
            return GGServices.GetDB().GetInt(k_sleepReductionKey, 0);
        }

        /// <summary>
        /// Starts a new offer when none is running and shows the running one; a clock bought during
        /// an offer is not offered again until that offer's time is up.
        /// </summary>
        public static void OnEnterHome()
        {
            if (!MergeDragonsAppConfig.Flag("sttg/alarmbonusenabled"))
            {
                return;
            }

            TimerData timer = GGServices.GetTimerManager().GetTimer(k_offerTimerID);
            if (timer == null || timer.Status == EnumTimerStatus.EXPIRED)
            {
                CurrentClock = new GGAlarmClock();
                CurrentClock.id = Guid.NewGuid().ToString();
                CurrentClock.iapId = k_productID;
                CurrentClock.discount = k_offerDiscount;
                CurrentClock.sleepReduction = k_offerSleepReduction;
                CurrentClock.timeout = k_offerSeconds;
                timer = GGServices.GetTimerManager().StartTimer(k_offerTimerID, k_offerSeconds);
            }

            if (CurrentClock != null)
            {
                Singleton<InLevel_UIEventHandler>.Instance.ShowTimedBonusObjectOffer(CurrentClock, timer.RemainingTime);
            }
        }

        /// <summary>
        /// The store sold the clock on offer: its reduction is added to the total.
        /// </summary>
        public static void OnClockPurchased()
        {
            GGAlarmClock clock = CurrentClock;
            CurrentClock = null;
            Modal_TimedBonus.Event_PurchaseSuccess(clock);
            GGServices.GetDB().SetInt(k_sleepReductionKey, GetSleepReduction() + clock.sleepReduction, true);
        }
    }
}
