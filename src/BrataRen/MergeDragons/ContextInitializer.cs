/*
 * Writes the startup configuration into the shared Context instance, using the fluent
 * ContextBuilder to fill four named contexts: analytics settings, game settings, backend settings
 * and a profile flag. Each BeginContext calls CreateContext on Context.GetInstance() for the given
 * name, and each PutData stores one key and value under that name. Initialize therefore has to run
 * before any code that reads these keys.
 */
using System.Collections.Generic;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.Analytics;

namespace BrataRen.MergeDragons
{
    public static class ContextInitializer
    {

        public static void Initialize()
        {
            // Stored as the payload-extras value; it starts empty and maps keys to functions that
            // produce strings.
            var payloadExtra = new Dictionary<string, System.Func<string>>();

            // Only the two settings-context entries pass true for updateIfExists, which
            // ContextDataBuilder forwards to Context.PutData; every other entry takes the default
            // of false.
            ContextBuilder.Create()
              .BeginContext(AnalyticsServiceConstants.CONTEXT_NAME)
                .PutData(AnalyticsServiceConstants.ENVIRONMENT, Environment.Production)
                .PutData(AnalyticsServiceConstants.APPLICATION_ID, "YOUR_APPLICATION_ID")
                .PutData(AnalyticsServiceConstants.ADJUST_APP_TOKEN, "YOUR_ADJUST_APP_TOKEN")
                .PutData(AnalyticsServiceConstants.BUFFER_TYPE, BufferType.ASYNC)
                .PutData(AnalyticsServiceConstants.ADJUST_ATTRIBUTION_EVENT_TOKEN, "...")
                .PutData(AnalyticsServiceConstants.ADJUST_REVENUE_EVENT_TOKEN, "YOUR_REVENUE_EVENT_TOKEN")
                .PutData(AnalyticsServiceConstants.ADJUST_CUSTOM_EVENT_TOKEN_MAP, new Dictionary<string, string> {
                    { "event_day_7", "YOUR_EVENT_TOKEN_DAY_7" },
                    { "event_day_30", "YOUR_EVENT_TOKEN_DAY_30" },
                    { "event_first_purchase", "YOUR_EVENT_TOKEN_FIRST_PURCHASE" },
                    { "event_level_10_complete", "YOUR_EVENT_TOKEN_LEVEL_10" },
                    { "event_level_20_complete", "YOUR_EVENT_TOKEN_LEVEL_20" },
                    { "event_level_30_complete", "YOUR_EVENT_TOKEN_LEVEL_30" },
                    { "event_level_100_complete", "YOUR_EVENT_TOKEN_LEVEL_100" }
                })
                .PutData(AnalyticsServiceConstants.PAYLOAD_EXTRAS, payloadExtra)
              .EndContext()
              .BeginContext("mdsettingsctx")
                .PutData("sttg/iapvpolicy", 2, true)
                .PutData("sttg/iapitemfilterenabled", false, true)
              .EndContext()
              .BeginContext("Context_GameBackend")
                .PutData("gameBackendAdapter", "Gamesparks")
                .PutData("ctx/data/enableCommonBackendSubService", true)
                .PutData("ENABLE_PERSISTENCY", true)
                .PutData("ENABLE_LEADERBOARD", false)
                .PutData("ctx/data/enableLiveEvents", true)
                .PutData("ctx/data/enablePushNotificationService", true)
              .EndContext()
              .BeginContext("FacebookAdapterService")
                .PutData("FacebookDetailedProfileFlag",true)
              .EndContext();
        }
    }
}
