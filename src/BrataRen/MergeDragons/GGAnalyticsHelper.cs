/*
 * Each public method builds a new string dictionary of its fields and passes it through Send to
 * the analytics service from GGServices. The keys written here are the field names the analytics
 * side receives. Numbers and enums become text through ToString. String arguments, null included,
 * go in unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The game's analytics events. Each Send method reports one event to the analytics service,
    /// with the values it is given as fields; a definition is reported by its prefab name, or as
    /// an empty string when there is none.
    /// </summary>
    public static class GGAnalyticsHelper
    {
        /// <summary>
        /// The only place that reaches the analytics service; every event name and field set passes
        /// through here.
        /// </summary>
        private static void Send(string i_eventName, Dictionary<string, string> i_fields)
        {
            GGServices.GetAnalytics().TrackEvent(i_eventName, i_fields);
        }

        /// <summary>
        /// A null definition becomes an empty field rather than a null one.
        /// </summary>
        private static string NameOf(MatchObjectDefinition i_definition)
        {
            return i_definition != null ? i_definition.PrefabName : string.Empty;
        }

        /// <summary>
        /// The scene the player is in.
        /// </summary>
        public static string GetCurrentScreenId()
        {
            // Unity's loadedLevelName, the name of the scene loaded last.
            return Application.loadedLevelName;
        }

        public static void SendUIEvent(string i_screen, string i_element)
        {
            // One generic UI event; screen and element are free text supplied by the caller.
            Send("ui_interaction", new Dictionary<string, string> { { "screen", i_screen }, { "element", i_element } });
        }

        public static void SendCloudSaveEvent(string i_action, string i_screen)
        {
            Send("cloud_save", new Dictionary<string, string> { { "action", i_action }, { "screen", i_screen } });
        }

        public static void SendCloudMigrateEvent(string i_androidId, string i_accessToken)
        {
            Send("cloud_migrate", new Dictionary<string, string> { { "android_id", i_androidId }, { "access_token", i_accessToken } });
        }

        public static void SendFacebookProfileEvent(string i_rawProfile)
        {
            Send("facebook_profile", new Dictionary<string, string> { { "profile", i_rawProfile } });
        }

        public static void SendLoadFailedEvent(string i_levelId)
        {
            Send("load_failed", new Dictionary<string, string> { { "level_id", i_levelId } });
        }

        public static void SendDailyQuestEvent(string i_questId, string i_action)
        {
            Send("daily_quest", new Dictionary<string, string> { { "quest_id", i_questId }, { "action", i_action } });
        }

        public static void SendEventFunnelEvent(string i_eventName, string i_step)
        {
            Send("live_event_funnel", new Dictionary<string, string> { { "event_name", i_eventName }, { "step", i_step } });
        }

        public static void SendEventRewardEvent(string i_eventName, string i_tier, MatchObjectDefinition i_reward)
        {
            // A null reward gives an empty reward field through NameOf.
            Send("live_event_reward", new Dictionary<string, string> { { "event_name", i_eventName }, { "tier", i_tier }, { "reward", NameOf(i_reward) } });
        }

        public static void SendChallengeFunnelEvent(string i_levelId, string i_step, float i_timeLeftSeconds)
        {
            // The time left is formatted with the current culture, so 2.5 may come out as "2,5" on
            // some devices.
            Send("challenge_funnel", new Dictionary<string, string> { { "level_id", i_levelId }, { "step", i_step }, { "time_left", i_timeLeftSeconds.ToString() } });
        }

        /// <summary>
        /// The duration is reported only when it is given.
        /// </summary>
        public static void SendRewardChestEvent(string i_chestType, string i_action, string i_chestPrefabName, int i_occupiedSlots, int i_durationSeconds = -1)
        {
            var fields = new Dictionary<string, string> { { "chest_type", i_chestType }, { "action", i_action }, { "chest", i_chestPrefabName }, { "occupied_slots", i_occupiedSlots.ToString() } };
            // The default of -1 leaves out the duration field, while 0 is still sent; 90 adds
            // "duration" = "90".
            if (i_durationSeconds >= 0)
            {
                fields["duration"] = i_durationSeconds.ToString();
            }
            Send("reward_chest", fields);
        }

        public static void SendAlarmFunnelEvent(string i_step, string i_alarmId, string i_drawnObjectGuid)
        {
            // The object guid is sent as whatever text the caller passes.
            Send("alarm_funnel", new Dictionary<string, string> { { "step", i_step }, { "alarm_id", i_alarmId }, { "object_guid", i_drawnObjectGuid } });
        }

        public static void SendProgressionDupeEvent(string i_action, MatchObjectDefinition i_item, int i_quantity, long i_remainingSeconds, int i_cost)
        {
            // Quantity, time left and cost are sent as whole-number text; a null item gives an
            // empty item field.
            Send("progression_dupe", new Dictionary<string, string> { { "action", i_action }, { "item", NameOf(i_item) }, { "quantity", i_quantity.ToString() }, { "time_left", i_remainingSeconds.ToString() }, { "cost", i_cost.ToString() } });
        }

        public static void SendEconSpendEvent(CurrencyID i_currency, EnumEconSpendType i_spendType, string i_levelId, MatchObjectDefinition i_item, int i_quantity, int i_amount)
        {
            // Enum values are sent as their member names through ToString; a value with no named
            // member is sent as its number.
            Send("econ_spend", new Dictionary<string, string> { { "currency", i_currency.ToString() }, { "spend_type", i_spendType.ToString() }, { "level_id", i_levelId }, { "item", NameOf(i_item) }, { "quantity", i_quantity.ToString() }, { "amount", i_amount.ToString() } });
        }

        public static void SendEconEarnEvent(CurrencyID i_currency, EnumEconEarnType i_earnType, string i_levelId, MatchObjectDefinition i_item, string i_productId, int i_amount)
        {
            // product_id goes in as given, so a null id gives a null field value.
            Send("econ_earn", new Dictionary<string, string> { { "currency", i_currency.ToString() }, { "earn_type", i_earnType.ToString() }, { "level_id", i_levelId }, { "item", NameOf(i_item) }, { "product_id", i_productId }, { "amount", i_amount.ToString() } });
        }

        public static void SendStoreFunnelEvent(string i_store, string i_step, MatchObjectDefinition i_item, int i_price, string i_location)
        {
            // price is sent as whole-number text, e.g. 250 as "250".
            Send("store_funnel", new Dictionary<string, string> { { "store", i_store }, { "step", i_step }, { "item", NameOf(i_item) }, { "price", i_price.ToString() }, { "location", i_location } });
        }

        public static void SendStoreFunnelIAPEvent(string i_store, string i_step, PremiumCurrencyPackDefinition i_pack, string i_location)
        {
            // A null pack gives an empty product id instead of a null reference error.
            Send("store_funnel_iap", new Dictionary<string, string> { { "store", i_store }, { "step", i_step }, { "product_id", i_pack != null ? i_pack.ProductID : string.Empty }, { "location", i_location } });
        }
    }
}
