// Stand-in for the A/B test service client (ConfigABTestProvider asks the service over the network when it is
// made): the service's answer is the one held in the game backend's stored data (BackendStore "abTest":
// {"test": key, "variant": key, "config": {name: value}}); with none there, or the data unreadable, the request
// fails. On an answer the test and variant keys are stored in the database it is handed and the config values go
// to ConfigABTestUtil.ConfigData before onSuccess runs. It answers at once, inside the constructor.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.UserService;

namespace BrataRen.Framework.ConfigABTest
{
    public class ConfigABTestProvider
    {
        public ConfigABTestProvider(ConfigABTestConfig config, IUserService userService, IDataStore db, Action onSuccess, Action<Exception> onFail)
        {
            Debug.Log("[ABTest] Asking " + config.abtestEP + " for app " + config.appId + " " + config.appVersion + " (" + config.platformId + "), user " + userService.GetUserID());
            BackendData data = BackendStore.Load();
            if (data == null || data.abTest == null)
            {
                Debug.Log("[ABTest] No answer");
                onFail(new Exception("The A/B test service gave no answer"));
                return;
            }

            db.SetString(ConfigABTestUtil.k_testKey, (string)data.abTest["test"], true);
            db.SetString(ConfigABTestUtil.k_variantKey, (string)data.abTest["variant"], true);
            JObject configValues = data.abTest["config"] as JObject;
            ConfigABTestUtil.ConfigData = configValues != null ? configValues.ToObject<Dictionary<string, object>>() : new Dictionary<string, object>();
            Debug.Log("[ABTest] Answer: test " + data.abTest["test"] + ", variant " + data.abTest["variant"]);
            onSuccess();
        }
    }
}
