using System.Collections.Generic;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// One item of a bundle offer; an item listed more than once is given that many times.
    /// </summary>
    public class BundleItem
    {
        public string BundleItemID;
    }

    /// <summary>
    /// A bundle offer: its id (the store bundle it is sold as) and the items it gives.
    /// </summary>
    public class BundleData
    {
        public string ID;
        public List<BundleItem> BundleItems = new List<BundleItem>();
    }
}
