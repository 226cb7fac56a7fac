/*
 * Base for stat holders that keep their values in a string-keyed container. Subclasses supply
 * Reset and can call HardReset, which empties the container or recreates it if it is null.
 */
using BrataRen.Framework.Common;

namespace BrataRen.MergeDragons
{
    public abstract class AbstractMDStats : IMDStats
    {
        public abstract void Reset();

        protected KeyValueContainer<string, object> statMap = new KeyValueContainer<string, object>();

        protected AbstractMDStats()
        {

        }


        protected void HardReset()
        {
            if (statMap != null)
            {
                statMap.Clear();
            }
            else
            {
                statMap = new KeyValueContainer<string, object>();
            }
        }
    }
}
