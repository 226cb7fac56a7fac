/*
 * Keeps an A/B-test override for chalice settings. SetChaliceData takes a JObject, converts it to
 * ChaliceTestData, serializes it to JSON and stores it under one database key. GetChaliceData
 * deserializes that string on first use and caches the result in a static field. Each public
 * getter returns the stored value when it is present, and otherwise returns the default for that
 * setting. Writing clears the cache, so the next read reloads what was just stored.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrataRen.Framework.Services.Database;

namespace BrataRen.MergeDragons
{
    public class ChaliceTestManager
    {
        private const string k_chaliceDataKey = "sttg/chalicedata";

        /// <summary>
        /// Null means either "not loaded yet" or "nothing usable stored". A null result is never
        /// cached, so every call repeats the database read while no valid data exists.
        /// </summary>
        private static ChaliceTestData chaliceDataCached;

        public static ChaliceTestData GetChaliceData()
        {
            if (chaliceDataCached != null)
            {
                return chaliceDataCached;
            }

            string storedData = GGServices.GetDB().GetString(k_chaliceDataKey, null);
            if (string.IsNullOrEmpty(storedData))
            {
                return null;
            }

            // If the stored string fails to parse, Deserialize returns null and the cache stays
            // empty, so the getters fall back to their defaults.
            chaliceDataCached = Deserialize(storedData);
            return chaliceDataCached;
        }

        public static void SetChaliceData(object abDatumValue)
        {
            ChaliceTestData data = ParseData(abDatumValue);
            if (data == null)
            {
                Debug.Log("[CHALICE] Invalid chalice data received from ab test");
                return;
            }

            GGServices.GetDB().SetString(k_chaliceDataKey, Serialize(data), true);
            // The cache is cleared rather than set to the new data, so the next GetChaliceData
            // reads back exactly what was written.
            chaliceDataCached = null;
        }

        public static int GetChaliceCap()
        {
            if (HasChaliceData())
            {
                int? cap = GetChaliceData().chaliceCap;
                if (cap.HasValue)
                {
                    return cap.Value;
                }
            }
            // With no override, the cap equals the base energy storage amount.
            return Globals.CurrencyBaseStorageAmounts[CurrencyID.Energy];
        }

        public static int GetChaliceStartingCount()
        {
            if (HasChaliceData())
            {
                int? startingCount = GetChaliceData().startingChaliceCount;
                if (startingCount.HasValue)
                {
                    return startingCount.Value;
                }
            }
            // The default start is eight above the base energy storage, so a base of 100 gives
            // 108.
            return Globals.CurrencyBaseStorageAmounts[CurrencyID.Energy] + 8;
        }

        public static int GetChaliceRefreshDurationInSeconds(int defaultDuration)
        {
            if (HasChaliceData())
            {
                int? duration = GetChaliceData().chaliceRefreshDurationSeconds;
                if (duration.HasValue)
                {
                    return duration.Value;
                }
            }
            return defaultDuration;
        }

        public static int GetChaliceCostForLevel(string levelId, int defaultCost)
        {
            if (HasChaliceData())
            {
                ChaliceTestData data = GetChaliceData();
                // Only a level listed in the map overrides the cost. A missing map or an unlisted
                // level gives defaultCost.
                if (data.chaliceCostByLevelId != null && data.chaliceCostByLevelId.ContainsKey(levelId))
                {
                    return data.chaliceCostByLevelId[levelId];
                }
            }
            return defaultCost;
        }

        private static ChaliceTestData ParseData(object abTestData)
        {
            // Anything other than a JObject, such as a string or a JArray, yields null.
            // SetChaliceData then logs the problem and keeps the previously stored data.
            JObject json = abTestData as JObject;
            if (json == null)
            {
                return null;
            }
            return json.ToObject<ChaliceTestData>();
        }

        private static string Serialize(ChaliceTestData data)
        {
            try
            {
                return JsonConvert.SerializeObject(data);
            }
            catch (Exception e)
            {
                Debug.LogError("[CHALICE] Exception while serializing chalice data: " + e);
                return null;
            }
        }

        private static ChaliceTestData Deserialize(string chaliceDataString)
        {
            try
            {
                return JsonConvert.DeserializeObject<ChaliceTestData>(chaliceDataString);
            }
            catch (Exception e)
            {
                Debug.LogError("[CHALICE] Exception while deserialing chalice data: " + e);
                return null;
            }
        }

        /// <summary>
        /// The getters call GetChaliceData again after this check. The second call is served from
        /// the cache whenever data exists.
        /// </summary>
        private static bool HasChaliceData()
        {
            return GetChaliceData() != null;
        }
    }
}
