namespace BrataRen.MergeDragons
{
    /// <summary>
    /// What a spin of the event gacha costs in event currency and the prizes it can give.
    /// </summary>
    public class GGGachaDefinition
    {
        public int spinCost;
        public string[] prizeIds;
    }

    /// <summary>
    /// The event gacha: spins cost event currency and give one of the current live event's tier
    /// rewards.
    /// </summary>
    public static class GGGachaManager
    {
        const int k_spinCost = 100;

        public static GGGachaDefinition GetGachaDefinition()
        {
            GGGachaDefinition definition = new GGGachaDefinition();
            definition.spinCost = k_spinCost;
            definition.prizeIds = Singleton<GGEventManager>.Instance.GetCurrentEvent().GetRewardsIds();
            return definition;
        }
    }
}
