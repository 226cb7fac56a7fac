using BrataRen.Framework.Context;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The starter pack bundle is on with the "sttg/starterpackenabled" setting and every other
    /// bundle, a timed chest bundle, with "sttg/timedchestbundlesenabled". A setting missing from
    /// "mdsettingsctx" reads as off. Until the first refresh every bundle is off.
    /// </summary>
    public class BundleManager : IBundleManager
    {
        public const string k_starterPackBundleId = "starter_pack_bundle";

        private bool starterPackEnabled;
        private bool timedBundlesEnabled;

        public void RefreshBundleData()
        {
            starterPackEnabled = IsOn("sttg/starterpackenabled");
            timedBundlesEnabled = IsOn("sttg/timedchestbundlesenabled");
        }

        public bool IsBundleEnabled(string i_bundleId)
        {
            return k_starterPackBundleId.Equals(i_bundleId) ? starterPackEnabled : timedBundlesEnabled;
        }

        private static bool IsOn(string i_settingKey)
        {
            object value = Context.GetInstance().GetData("mdsettingsctx", i_settingKey);
            return value is bool && (bool)value;
        }

        public void Awake(){}
        public void Start(){}
        public void Destroy(){}
    }
}
