using System.Collections.Generic;
using BrataRen.Framework.Services;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Which bundle offers the game may show, as the settings allow.
    /// </summary>
    public interface IBundleManager : IProvider
    {
        /// <summary>
        /// Reads the offers' settings and the bundles again; call it after the settings change.
        /// </summary>
        void RefreshBundleData();

        bool IsBundleEnabled(string i_bundleId);

        /// <summary>
        /// Every bundle with the items it gives, in the bundle sheet's order.
        /// </summary>
        List<BundleData> GetBundles();
    }
}
