/*
 * Boots the game's services at startup and gives static access to them through a shared
 * ServiceLocator. Init builds the data store, user service, analytics, a placeholder ad adapter
 * and the other managers, registers them by type, and then takes one of two paths. On a first run
 * it starts an A/B test fetch; on later runs it copies previously saved feature flags from the
 * data store into the "mdsettingsctx" context. OnABSuccess and OnABFail are the callbacks for that
 * fetch, and the two static flags record its progress. Every getter resolves through
 * ServiceLocator.Instance, so Init must run before any of them is called.
 */
using UnityEngine;
using System.Collections.Generic;
using BrataRen.Framework;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.UserService;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.SocialNetwork.Facebook;
using BrataRen.Framework.ConfigABTest;
using BrataRen.Framework.PushNotification;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.GameBackend;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Static only; its own state is the two A/B flags below, and everything else lives in
    /// ServiceLocator and Context.
    /// </summary>
    public static class GGServices
    {
        /// <summary>
        /// Set true by either A/B callback and reset to false at the start of Init; the
        /// non-first-run path never sets it, so on later launches it stays false.
        /// </summary>
        private static bool _abTestLoaded = false;
        /// <summary>
        /// Set true only on the first-run path just before the fetch starts and cleared by both
        /// callbacks; Init does not reset it.
        /// </summary>
        private static bool _abTestIsLoading = false;

        public static void Init()
        {
            // A repeated Init reports "not loaded" again until a callback runs.
            _abTestLoaded = false;

            ContextInitializer.Initialize();

            // Create Services

            // Database
            IDataStore databaseService = new MultiBackendDatabase(
                new PlayerPrefsDB()
            );

            // UserService
            IUserService userService = new UserProvider();
            // Read before the data store is registered as a provider, so it holds the ID the user
            // service had on its own; it is compared with the ID read after the rest of Init.
            string oldUserId = userService.GetUserID();
            userService.RegisterProvider(databaseService);

            // Analytics
            AnalyticsService analyticsService = new AnalyticsService(
                null
            );

            // A placeholder ad adapter, registered under IAdvertising so GetAds still resolves; it
            // takes analytics as its provider.
            DummyAndroidAdAdapter nullAdvertising = new DummyAndroidAdAdapter();
            nullAdvertising.RegisterProvider(analyticsService);

            // ABTesting params
            ConfigABTestConfig config = new ConfigABTestConfig
            {
                requestType = RequestType.ABTEST_ONLY,
                configEP = string.Empty,
                abtestEP = "https://ab.abtest-host.example",
                appVersion = Application.version,
                appId = "YOUR_AB_TEST_APP_ID",
                platformId = "android"
            };


            // FB
            var fbAdapter = new FacebookAdapterService(new[] { "public_profile", "user_friends" });



            // Register Main Services
            var services = new Dictionary<System.Type, IProvider>()
                               {
                                   { typeof (IDataStore), databaseService },
                                   { typeof (IUserService), userService },
                                   {typeof (AnalyticsService), analyticsService},
                                   { typeof(IFacebook), fbAdapter},
                                   { typeof(IBundleManager), new BundleManager()},
                                   { typeof(ITimerManager), new TimerManager()},
                                   { typeof(IStatsManager), new StatsManager()},
                                   { typeof(IGameBackendService), new GameBackendService()},
                                   { typeof(IPushNotification), PushNotificationService.GetPlatformService()},
                                   { typeof(IAdvertising), nullAdvertising },
                               };

            // The A/B and settings code below calls GetDB, GetBundleManager and GetAnalytics, so
            // it must come after Boot.
            ServiceLocator.Boot(services);

            // Runs on every launch with the data store, before the first-run check.
            GGCloudSaveFix.OnLaunch(databaseService);

            if (isFirstRun())
            {
                // Set before the provider is built because the constructor receives the callbacks;
                // if one fires during construction, it still clears this flag afterwards. The
                // provider is not kept, and results arrive only through OnABSuccess or OnABFail.
                _abTestIsLoading = true;
                var abTestProvider = new ConfigABTestProvider(config, userService, databaseService, OnABSuccess, OnABFail);
            }
            else
            {
                // Assigned before GetABTestKey and GetABTestVariantKey are read, which use this
                // store.
                ConfigABTestUtil.multiBackendDatabase = databaseService;

                // Both keys must be non-empty. The delegates read the keys each time analytics
                // asks, rather than capturing the values now.
                if (!string.IsNullOrEmpty(ConfigABTestUtil.GetABTestKey()) && !string.IsNullOrEmpty(ConfigABTestUtil.GetABTestVariantKey()))
                {

                    ServiceLocator.Instance.GetService<AnalyticsService>().AddConfigFromContext("test_key", delegate { return ConfigABTestUtil.GetABTestKey(); });
                    ServiceLocator.Instance.GetService<AnalyticsService>().AddConfigFromContext("variant_key", delegate { return ConfigABTestUtil.GetABTestVariantKey(); });
                }

                // Each flag falls back to false (or 0) when its key was never stored. For example,
                // a player whose first-run fetch failed has nothing written, because OnABFail only
                // touches the context, so every flag here reads false.
                bool starterpackEnabled = GetDB().GetBool("sttg/starterpackenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/starterpackenabled", starterpackEnabled);
                bool premiumlandEnabled = GetDB().GetBool("sttg/premiumlandenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumlandenabled", premiumlandEnabled);
                bool localNotifEnabled = GetDB().GetBool("sttg/localnotifenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/localnotifenabled", localNotifEnabled);
                bool rewardedEnabled = GetDB().GetBool("sttg/rewardedenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/rewardedenabled", rewardedEnabled);
                bool alarmbonusEnabled = GetDB().GetBool("sttg/alarmbonusenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/alarmbonusenabled", alarmbonusEnabled);
                bool retentionchestsEnabled = GetDB().GetBool("sttg/retentionchestsenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/retentionchestsenabled", retentionchestsEnabled);
                bool questEnabled = GetDB().GetBool("sttg/questenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/questenabled", questEnabled);
                bool timedbundleEnabled = GetDB().GetBool("sttg/timedchestbundlesenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/timedchestbundlesenabled", timedbundleEnabled);
                bool challengelevelsEnabled = GetDB().GetBool("sttg/challengelevelsenabled", false);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/challengelevelsenabled", challengelevelsEnabled);
                int premiumland2State = GetDB().GetInt("sttg/premiumland2state", 0);
                Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumland2state", premiumland2State);
                // Chalice data goes into the context only if a key was stored earlier by
                // OnABSuccess.
                if(GetDB().HasKey("sttg/chalicedata"))
                {
                    Context.GetInstance().PutData("mdsettingsctx", "sttg/chalicedata", ChaliceTestManager.GetChaliceData());
                }

                // Refreshes bundles after the flags are in the context, the same order OnABSuccess
                // uses.
                GetBundleManager().RefreshBundleData();
            }


            // User status sync
            string newUserId = userService.GetUserID();
            // Tracked only when both IDs are non-empty and differ. A first launch with an empty
            // old ID sends nothing.
            if (!string.IsNullOrEmpty(oldUserId) && !string.IsNullOrEmpty(newUserId) && !oldUserId.Equals(newUserId))
            {
                GetAnalytics().TrackEvent("user_id_sync", new Dictionary<string, string> {{"source", oldUserId}, {"target", newUserId}});
            }

            // Facebook is initialized last, after the settings and ID sync.
            GetFacebookAdapter().Initialize();
            GGUtils.CreateFPSCounter();            
        }

        public static IPushNotification GetPushNotification()
        {
            return ServiceLocator.Instance.GetService<IPushNotification>();
        }

        public static IUserService GetUserService()
        {
            return ServiceLocator.Instance.GetService<IUserService>();
        }

        public static IDataStore GetDB()
        {
            return ServiceLocator.Instance.GetService<IDataStore>();
        }

        public static IAdvertising GetAds()
        {
            return ServiceLocator.Instance.GetService<IAdvertising>();
        }

        /// <summary>
        /// Looks up the concrete AnalyticsService, because that is the key it was registered under,
        /// and returns it as IAnalytics.
        /// </summary>
        public static IAnalytics GetAnalytics()
        {
            return ServiceLocator.Instance.GetService<AnalyticsService>();
        }

        public static IFacebook GetFacebookAdapter()
        {
            return ServiceLocator.Instance.GetService<IFacebook>();
        }

        public static IBundleManager GetBundleManager()
        {
            return ServiceLocator.Instance.GetService<IBundleManager>();
        }

        public static ITimerManager GetTimerManager()
        {
            return ServiceLocator.Instance.GetService<ITimerManager>();
        }

        public static IStatsManager GetStatsManager()
        {
            return ServiceLocator.Instance.GetService<IStatsManager>();
        }

        public static IGameBackendService GetGameBackendService()
        {
            return ServiceLocator.Instance.GetService<IGameBackendService>();
        }

        /// <summary>
        /// True once either callback has run in this session, whatever the result.
        /// </summary>
        public static bool HasABTestLoaded()
        {
            return _abTestLoaded;
        }

        /// <summary>
        /// True only while a first-run fetch started by Init has not yet called back.
        /// </summary>
        public static bool IsABTestLoading()
        {
            return _abTestIsLoading;
        }

        /// <summary>
        /// Applies each recognized config entry to both the data store, which later launches read
        /// back in Init, and the context, which is used this session; unknown keys are ignored.
        /// Values pass through ToString and bool.Parse or int.Parse: "True" or "false" parse, but
        /// text such as "1" for a bool throws. If that happens, the remaining entries are skipped
        /// and the two flags stay unchanged.
        /// </summary>
        static public void OnABSuccess()
        {

            Dictionary<string, object> data = ConfigABTestUtil.ConfigData;
            // With null or empty data, no flags change, but bundles are still refreshed and
            // loading is marked done.
            if (data != null && data.Count > 0)
            {
                foreach (KeyValuePair<string, object> entry in data)
                {
                    if (!string.IsNullOrEmpty(entry.Key))
                    {

                        // Config keys map to differently named "sttg/" keys, and these must match
                        // the keys Init reads on later launches.
                        if ("sp_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/starterpackenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/starterpackenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("pl_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/premiumlandenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumlandenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("ln_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/localnotifenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/localnotifenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("rv_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/rewardedenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/rewardedenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("chalice_data".Equals(entry.Key))
                        {
                            // The raw value is passed to ChaliceTestManager, and the context gets
                            // whatever GetChaliceData then returns, not the raw entry.
                            ChaliceTestManager.SetChaliceData(entry.Value);
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/chalicedata", ChaliceTestManager.GetChaliceData());
                        }
                        else if ("abonus_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/alarmbonusenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/alarmbonusenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("retention_chests_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/retentionchestsenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/retentionchestsenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("dq_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/questenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/questenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("timed_bundle_chests_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/timedchestbundlesenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/timedchestbundlesenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("challenge_levels_enabled".Equals(entry.Key))
                        {
                            GetDB().SetBool("sttg/challengelevelsenabled", bool.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/challengelevelsenabled", bool.Parse(entry.Value.ToString()));
                        }
                        else if ("premium_land_2_state".Equals(entry.Key))
                        {
                            // The only integer setting; for example, "2" is stored and put into
                            // the context as 2.
                            GetDB().SetInt("sttg/premiumland2state", int.Parse(entry.Value.ToString()));
                            Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumland2state", int.Parse(entry.Value.ToString()));
                        }
                    }
                }
            }

            // Runs after all entries are applied, so bundle data sees the final flags.
            GetBundleManager().RefreshBundleData();

            // Order does not matter here, as both flags are set together once the work is done.
            _abTestLoaded = true;
            _abTestIsLoading = false;
        }

        /// <summary>
        /// The exception is not inspected. Only the starter pack and premium land flags are set to
        /// false in the context, and nothing is written to the data store, so the next launch falls
        /// back to Init's defaults. Marking the test as loaded lets callers waiting on
        /// HasABTestLoaded go ahead.
        /// </summary>
        static public void OnABFail(System.Exception i_ex)
        {
            Context.GetInstance().PutData("mdsettingsctx", "sttg/starterpackenabled", false);
            Context.GetInstance().PutData("mdsettingsctx", "sttg/premiumlandenabled", false);
            _abTestLoaded = true;
            _abTestIsLoading = false;
        }

        /// <summary>
        /// Casts to UserProvider, which matches what Init registers; a different IUserService under
        /// that key would make the cast throw InvalidCastException.
        /// </summary>
        private static bool isFirstRun()
        {
            return ((UserProvider)GetUserService()).IsFirstRun();
        }

    }
}
