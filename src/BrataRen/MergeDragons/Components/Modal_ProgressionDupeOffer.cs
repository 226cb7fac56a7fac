/*
 * Shows a modal offering to buy a duplicate of the item held in a glass case for premium currency,
 * for as long as that case's timer runs. Show takes the case and its item, looks up the item's
 * definition and case timer, and fills the icon and labels. Each frame Update reads the same timer
 * to refresh the countdown and slider, and hides the modal once the timer reports expired.
 * OnPurchase charges the cost, replaces the case with a larger object carrying the item as loot,
 * and removes the timer.
 */
using BrataRen.MergeDragons;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Timing;
using BrataRen.MergeDragons.Components;
using I2.Loc;
using UnityEngine;

namespace BrataRen.MergeDragons.Components
{
    public class Modal_ProgressionDupeOffer : MonoBehaviour
    {
        public Component_NGUI_DrawnObjectIcon drawnObjectIcon;
        public UILabel itemName;
        public UILabel description;
        public UILabel timer;
        public Component_NGUI_UITransition transitioner;
        public UILabel purchaseButtonLabel;
        public UISlider slider;

        /// <summary>
        /// Timer key taken from the progression dupe controller in Show; Update and OnPurchase both
        /// read the timer through it.
        /// </summary>
        private string timerId;
        private MatchObjectDefinition matchObjectDefinition;
        private DrawnObject glassCase;

        public void Hide()
        {
            transitioner.Hide();
        }

        public void Show(DrawnObject glassCase, GameObject itemInCase)
        {
            this.glassCase = glassCase;
            
            timerId = Singleton<GGProgressionDupeController>.Instance.GetTimerId(glassCase);

            DrawnObject.CreateIcon_ForNGUI(itemInCase, drawnObjectIcon, false, true, RenderQueueModifierID.FRONT);

            // The definition is looked up by the GameObject's name, so the item's name must match
            // a key in MatchObjectDefinition.Definitions.
            matchObjectDefinition = MatchObjectDefinition.Definitions[itemInCase.name];

            purchaseButtonLabel.text = "" + matchObjectDefinition.DupeCostGems;

            this.itemName.text = matchObjectDefinition.Name;
            if (matchObjectDefinition.HasVisibleLevel)
            {
                itemName.text += " " + matchObjectDefinition.GetVisibleLevelTextShortParenthetical();
            }
            // The localized template gets the item name with any level suffix as {0} and a
            // blank-line break as {1}.
            description.text = string.Format(I2.Loc.ScriptLocalization.Script.ProgressionDupe_TimerLabel, this.itemName.text, "\n\n");

            transitioner.Show();
        }

        public void OnPurchase()
        {
            // The modal closes before the affordability check, so it is gone on both branches.
            Hide();

            int cost = matchObjectDefinition.DupeCostGems;
            if (!Currencies.CanAfford(CurrencyID.Premium, cost))
            {
                Currencies.ShowNotEnoughPremiumCurrency();
            }
            else
            {
                // Read before the timer is removed at the end, so the analytics event below can
                // still report the remaining time, or -1 if no timer exists.
                TimerData t = GGServices.GetTimerManager().GetTimer(timerId);
                Currencies.Charge(CurrencyID.Premium, cost);
                
                GGAnalyticsHelper.SendProgressionDupeEvent("purchase", matchObjectDefinition, 0, t != null ? t.RemainingTime : -1, cost);
                GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.DUPLICATE, Game.Instance.CurrentLevel.ID, matchObjectDefinition, -1, cost);

                
                ShopSaveManager.PurchasedProgressionDupe(timerId);

                // Replace the gem in the glass case
                this.glassCase.Deselect();
                // The replacement's definition comes from the prefab name the controller returns
                // for this item's definition with true as its second argument.
                DrawnObject replacement = glassCase.DestroyAndReplaceWith(MatchObjectDefinition.Definitions[Singleton<GGProgressionDupeController>.Instance.GetPrefabForWidthAndHeight(matchObjectDefinition, true)]);
                replacement.UpdateZ(true);
                
                replacement.CustomLootBundle.AddLoot(PrefabDB.GetPrefab(matchObjectDefinition.PrefabName)); // So we actually get the gem when the match is completed

                // Clean up timer
                GGServices.GetTimerManager().StopTimer(timerId);
                // Once the timer is removed, GetTimer returns null, so Update stops writing to the
                // labels.
                GGServices.GetTimerManager().RemoveTimer(timerId);
            }
        }

        private void Update()
        {
            TimerData t = GGServices.GetTimerManager().GetTimer(timerId);

            // if the timer was dismissed (either due to expiration or replacement) it will be null
            if (t != null)
            {
                if (t.Status == EnumTimerStatus.EXPIRED)
                {
                    Hide();
                }
                else
                {
                    timer.text = FormatTimeSpanWithUnits(System.TimeSpan.FromSeconds(t.RemainingTime));
                    // Progress fills as time runs out: if the timer reports 0.25 remaining, the
                    // slider shows 0.75.
                    slider.value = 1f - (float)t.GetRemainingTimePercentage();
                }
            }
        }

        /// <summary>
        /// Builds a countdown from localized unit templates, showing only the largest units that
        /// matter. Days are folded into hours: 1 day, 2 h, 5 min, 3 s gives 26 hours, 5 minutes, 3
        /// seconds. 90 s gives 1 minute, 30 seconds, and 45 s gives seconds only.
        /// </summary>
        private string FormatTimeSpanWithUnits(System.TimeSpan timeSpan)
        {			
            // A negative span, after the timer has passed zero, shows 0 seconds and not a negative
            // count.
            if (timeSpan.Ticks < 0)
            {
                return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, 0);
            }
            else if (timeSpan.Hours > 0 || timeSpan.Days > 0)
            {
                return string.Format("{0} {1} {2}",
                    string.Format(I2.Loc.ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + (timeSpan.Days * 24)),
                    string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),
                    string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds)
                );
            }
            else if (timeSpan.Minutes > 0)
            {
                return string.Format("{0} {1}",
                    string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),
                    string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds)
                );
            }
            else
            {
                return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);
            }
        }
    }
}
