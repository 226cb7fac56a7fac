using BrataRen.Framework.Services;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Which bundle offers the game may show, as the settings allow.
    /// </summary>
    public interface IBundleManager : IProvider
    {
        /// <summary>
        /// Reads the offers' settings again; call it after they change.
        /// </summary>
        void RefreshBundleData();

        bool IsBundleEnabled(string i_bundleId);
    }
}
