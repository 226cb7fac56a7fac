using System.Collections.Generic;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.ConfigABTest
{
    /// <summary>
    /// The A/B test answer: the test and variant keys the player was put in, stored in the
    /// database so later launches know them, and this launch's config values.
    /// </summary>
    public static class ConfigABTestUtil
    {
        public const string k_testKey = "abtest/test_key";
        public const string k_variantKey = "abtest/variant_key";

        public static IDataStore multiBackendDatabase;

        /// <summary>
        /// The config values of the last answer, by name; null until an answer arrived in this
        /// launch.
        /// </summary>
        public static Dictionary<string, object> ConfigData;

        /// <summary>
        /// Null while no database is set or no key is stored.
        /// </summary>
        public static string GetABTestKey()
        {
            return multiBackendDatabase != null ? multiBackendDatabase.GetString(k_testKey, null) : null;
        }

        public static string GetABTestVariantKey()
        {
            return multiBackendDatabase != null ? multiBackendDatabase.GetString(k_variantKey, null) : null;
        }
    }
}
