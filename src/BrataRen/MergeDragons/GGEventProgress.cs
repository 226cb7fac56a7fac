namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Where an amount of event currency stands: how many tiers it reached (level), the reward of
    /// the tier being worked on, and the points into that tier out of the points it spans. At the
    /// last level the last tier shows as full.
    /// </summary>
    public class GGEventProgress
    {
        public int level;
        public string rewardId;
        public int progressInCurrentTier;
        public int pointsInCurrentTier;
    }
}
