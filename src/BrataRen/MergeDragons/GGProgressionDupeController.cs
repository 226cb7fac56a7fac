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
        // How long a glass case's offer lasts.
        const long k_offerSeconds = 300;

        public string GetTimerId(DrawnObject glassCase)
        {
            return k_timerPrefix + glassCase.GUID_String;
        }

        /// <summary>
        /// An object made for the first time is offered again: a glass case holding it lands in the
        /// free cell nearest where it was made, its offer timer running, and a tap on it opens the
        /// offer while the timer runs. Nothing is offered for an
        /// object with no dupe cost, or when no cell is free.
        /// </summary>
        public void TryOfferDupe(MatchObjectDefinition item, Vector3 madeAt)
        {
            if (item.DupeCostGems <= 0 || Singleton<Board>.Instance.GetFreeMetaCellNear(madeAt) == null)
            {
                return;
            }

            DrawnObject glassCase = DrawnObject.CreateAtPointAndSwoopToFreeCell(GetPrefabForWidthAndHeight(item, false), madeAt);
            // Dead land does not keep the player from the offer.
            glassCase.MakeImmuneToDeathOnCreation = true;
            RestoreCase(glassCase, item, k_offerSeconds);
        }

        /// <summary>
        /// Puts the item into the case and, unless its offer timer runs already, starts it with
        /// the seconds left (0: the offer has run out).
        /// </summary>
        public void RestoreCase(DrawnObject glassCase, MatchObjectDefinition item, long secondsLeft)
        {
            Component_NGUI_DrawnObjectIcon inside = glassCase.ObjContainer.GetComponent<Component_NGUI_DrawnObjectIcon>();
            glassCase.ObjContainer.m_object = DrawnObject.CreateIcon_ForNGUI(item.Prefab, inside, false).gameObject;
            if (GGServices.GetTimerManager().GetTimer(GetTimerId(glassCase)) == null)
            {
                GGServices.GetTimerManager().StartTimer(GetTimerId(glassCase), secondsLeft);
            }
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
