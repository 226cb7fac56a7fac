namespace BrataRen.MergeDragons
{
    /// <summary>
    /// One reward tier of a live event: its index (level) and the object it gives.
    /// </summary>
    public class GGEventRewardTier
    {
        public int level;
        public string rewardId;

        public GGEventRewardTier(int level, string rewardId)
        {
            this.level = level;
            this.rewardId = rewardId;
        }
    }
}
