/*
 * Popup offering a timed bundle for purchase. Show counts repeated item ids in the bundle and
 * fills one name label and icon per distinct item, appending "xN" to repeated items. It then sets
 * the button text to the pack's localized cost and plays the show transition. OnPurchase hides the
 * popup and starts the purchase of the pack chosen from the bundle id. Every frame, Update reads
 * the timer registered under that same bundle id, so bundleId must be set by Show before the
 * countdown can display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

namespace BrataRen.MergeDragons.Components
{
    public class Modal_TimedBundle : MonoBehaviour
    {
        public List<Component_NGUI_DrawnObjectIcon> drawnObjectIcons;
        public List<UILabel> names;
        public List<UILabel> extraDescription;
        public UILabel timerLabel;
        public UILabel timer;
        public Component_NGUI_UITransition transitioner;
        public UILabel buttonLabel;

        /// <summary>
        /// Maps each item id to how many times it appears in the bundle. It is rebuilt on every
        /// Show.
        /// </summary>
        Dictionary<string, int> itemsAndQuantity;
        string bundleId;

        /// <summary>
        /// The kinds of item a bundle may give, each with its name label and icon in the popup.
        /// </summary>
        const int k_itemSlots = 3;

        public void Awake()
        {
            // As the scene held it: the popup is its own transition, hidden until shown, with a
            // slot for each kind of item.
            transitioner = gameObject.AddComponent<Component_NGUI_UITransition>();
            // Tops up the slot lists to k_itemSlots, starting from the number of name labels
            // already present. Both lists grow by the same index, so the scene must supply equal
            // counts of names and icons.
            for (int i = names.Count; i < k_itemSlots; i++)
            {
                names.Add(Slot<UILabel>("Name_" + i));
                drawnObjectIcons.Add(Slot<Component_NGUI_DrawnObjectIcon>("Icon_" + i));
            }

            // The time-left header is formatted with an empty argument, and the countdown itself
            // goes in the separate timer label.
            timerLabel.text = string.Format(ScriptLocalization.Script.Daily_Quest__Giver_UI_TimeLeft, string.Empty);
        }

        T Slot<T>(string name) where T : Component
        {
            GameObject slot = new GameObject(name);
            // Passing false keeps the new slot's local transform relative to the popup instead of
            // preserving its world position.
            slot.transform.SetParent(transform, false);
            return slot.AddComponent<T>();
        }

        public void Hide()
        {
            transitioner.Hide();
        }

        public void Show(BundleData bundleData)
        {
            // A null bundle, a missing item list or an empty item list leaves the popup's state
            // and visibility unchanged.
            if (bundleData != null && bundleData.BundleItems != null && bundleData.BundleItems.Count > 0)
            {
                bundleId = bundleData.ID;
                itemsAndQuantity = new Dictionary<string, int>();
                for (int i = 0; i < bundleData.BundleItems.Count; i++)
                {
                    var id = bundleData.BundleItems[i].BundleItemID;
                    // For example, items [A, B, A] give {A: 2, B: 1}.
                    if (!itemsAndQuantity.ContainsKey(id))
                    {
                        itemsAndQuantity.Add(id, 1);
                    }
                    else
                    {
                        itemsAndQuantity[id]++;
                    }
                }

                // Fills one slot per distinct id, in the dictionary's enumeration order.
                int j = 0;
                foreach(string drawnObjID in itemsAndQuantity.Keys)
                {
                    names[j].text = MatchObjectDefinition.Definitions[drawnObjID].Name;
                    if (itemsAndQuantity[drawnObjID] > 1)
                    {
                        // For example, a label of "Egg" with quantity 2 becomes "Egg x2".
                        names[j].text += (" x" + itemsAndQuantity[drawnObjID]); 
                    }
                    DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(MatchObjectDefinition.Definitions[drawnObjID].PrefabName), drawnObjectIcons[j], false, true, RenderQueueModifierID.FRONT);
                    ++j;
                }

                buttonLabel.text = GetCurrencyDefinition().LocalizedCost;
                transitioner.Show();
            }
        }

        public void OnPurchase()
        {
            Hide();
            Billing.Instance.TryMakePurchase(GetCurrencyDefinition());
        }

        PremiumCurrencyPackDefinition GetCurrencyDefinition()
        {
            // The starter pack id maps to its own definition. Any other id is lower-cased and
            // looked up as a timed bundle chest.
            if(bundleId.Equals("starter_pack_bundle"))
            {
                return PremiumCurrencyPackDefinition.GetStarterPackDefinition();
            }
            else
            {
                return PremiumCurrencyPackDefinition.GetTimedBundleChestDefinition(bundleId.ToLower());
            }
        }

        void Update()
        {
            var tm = GGServices.GetTimerManager ();
            var timerData = tm.GetTimer(bundleId);
            if(timerData != null)
            {
                timer.text = FormatTimeSpanWithUnits(TimeSpan.FromSeconds(timerData.RemainingTime));
            }
        }
        /// <summary>
        /// A negative span shows 0 seconds. If any hours or days remain, days are folded into
        /// hours, so 1 day 2 h 3 m 4 s reads as 26 h 3 m 4 s. With only minutes left it shows
        /// minutes and seconds, and otherwise seconds alone.
        /// </summary>
        string FormatTimeSpanWithUnits (TimeSpan timeSpan)
        {   
            if (timeSpan.Ticks < 0) {
                return string.Format (ScriptLocalization.Script.Time_Second_Unit, 0);    
            }
            
            if (timeSpan.Hours > 0 || timeSpan.Days > 0) {
                return string.Format ("{0} {1} {2}",
                    string.Format (ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + (timeSpan.Days * 24)),
                    string.Format (ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),
                    string.Format (ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            }
            
            if (timeSpan.Minutes > 0) {
                return string.Format ("{0} {1}",
                    string.Format (ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),                    
                    string.Format (ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            }
            
            return string.Format (ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);            
        }
    }
}
