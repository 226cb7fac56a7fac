using UnityEngine;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The glass-case duplicate offers: each case has its own offer timer, and a case fits the item
    /// it holds, by the item's width and height in cells (its prefab's scale, at least 1 by 1).
    /// </summary>
    public class GGProgressionDupeController : Singleton<GGProgressionDupeController>
    {
        const string k_timerPrefix = "progression_dupe_";

        public string GetTimerId(DrawnObject glassCase)
        {
            return k_timerPrefix + glassCase.GUID_String;
        }

        /// <summary>
        /// The case for the item: "ProgressionDupe_2x1" for an item two cells wide and one high,
        /// with "_Open" once its duplicate is bought.
        /// </summary>
        public string GetPrefabForWidthAndHeight(MatchObjectDefinition itemDefinition, bool opened)
        {
            Vector3 scale = itemDefinition.Prefab.transform.localScale;
            int width = Mathf.Max(1, Mathf.RoundToInt(scale.x));
            int height = Mathf.Max(1, Mathf.RoundToInt(scale.y));
            return "ProgressionDupe_" + width + "x" + height + (opened ? "_Open" : string.Empty);
        }
    }
}
