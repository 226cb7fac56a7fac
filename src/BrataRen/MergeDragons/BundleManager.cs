using System.Collections.Generic;
using BrataRen.Framework.Services.Timing;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The starter pack bundle is on with the "sttg/starterpackenabled" setting and every other
    /// bundle, a timed chest bundle, with "sttg/timedchestbundlesenabled". A setting missing from
    /// "mdsettingsctx" reads as off. Until the first refresh every bundle is off. The bundles and
    /// their items are the rows of the bundle sheet.
    /// </summary>
    public class BundleManager : IBundleManager
    {
        public const string k_starterPackBundleId = "starter_pack_bundle";

        const string k_DataResourceFileName = "_Data_Bundles";
        const string k_TabName = "Bundles";

        /// <summary>
        /// How long a bundle is on offer from its first showing.
        /// </summary>
        const long k_offerSeconds = 24 * 60 * 60;

        private bool starterPackEnabled;
        private bool timedBundlesEnabled;
        private List<BundleData> bundles = new List<BundleData>();

        public void RefreshBundleData()
        {
            starterPackEnabled = MergeDragonsAppConfig.Flag("sttg/starterpackenabled");
            timedBundlesEnabled = MergeDragonsAppConfig.Flag("sttg/timedchestbundlesenabled");

            bundles.Clear();
            foreach (ExcelRow row in new ExcelTextDatabase(k_DataResourceFileName, k_TabName).Rows)
            {
                BundleData bundle = new BundleData();
                bundle.ID = row["Bundle ID"];
                foreach (string itemID in (string[])row["Items"])
                {
                    bundle.BundleItems.Add(new BundleItem { BundleItemID = itemID });
                }
                bundles.Add(bundle);
            }
        }

        public bool IsBundleEnabled(string i_bundleId)
        {
            return k_starterPackBundleId.Equals(i_bundleId) ? starterPackEnabled : timedBundlesEnabled;
        }

        public List<BundleData> GetBundles()
        {
            return bundles;
        }

        /// <summary>
        /// Entering the camp offers the first bundle that is on and not bought yet, while its time
        /// lasts; once it runs out, the next one.
        /// </summary>
        public static void OnEnterHome()
        {
            IBundleManager manager = GGServices.GetBundleManager();
            foreach (BundleData bundle in manager.GetBundles())
            {
                if (!manager.IsBundleEnabled(bundle.ID) || ShopSaveManager.HardCoinEverPurchased(PremiumCurrencyPackDefinition.GetTimedBundleChestDefinition(bundle.ID)))
                {
                    continue;
                }
                TimerData timer = GGServices.GetTimerManager().GetTimer(bundle.ID) ?? GGServices.GetTimerManager().StartTimer(bundle.ID, k_offerSeconds);
                if (timer.Status != EnumTimerStatus.EXPIRED)
                {
                    Singleton<InLevel_UIEventHandler>.Instance.ShowTimedBundle(bundle);
                    return;
                }
            }
        }

        public void Awake(){}
        public void Start(){}
        public void Destroy(){}
    }
}
