/*
 * Holds per-level counters for merges, moves, orders, combos, earned currencies and tiles healed
 * by each source, plus a flag for whether all tiles were healed.
 */
namespace BrataRen.MergeDragons
{
    public class LevelStats : IMDStats
    {
        public int mergeCount;
        public int movesCount;
        public int orderCount;
        public int comboCount;
        public int coinsEarned;
        public int gemsEarned;
        public int stonesEarned;
        public int noOfTilesHealedByMerge;
        public int noOfTilesHealedByHearts;
        public int noOfTilesHealedByBoosts;
        public int noOfTilesHealedByAutomaticallyAtEnd;
        public bool allTilesHealed;

        public LevelStats()
        {
            // Zeroes every field through Reset, so the starting state is set in one place.
            this.Reset();
        }

        /// <summary>
        /// Clears all counters and the flag, letting one instance be reused for another level.
        /// </summary>
        public void Reset()
        {
            mergeCount = 0;
            movesCount = 0;
            orderCount = 0;
            comboCount = 0;
            coinsEarned = 0;
            gemsEarned = 0;
            stonesEarned = 0;
            noOfTilesHealedByMerge = 0;
            noOfTilesHealedByHearts = 0;
            noOfTilesHealedByBoosts = 0;
            noOfTilesHealedByAutomaticallyAtEnd = 0;
            allTilesHealed = false;
        }
    }
}
