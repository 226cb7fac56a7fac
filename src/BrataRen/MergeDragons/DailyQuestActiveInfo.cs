namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The quest on offer now: what the sheet row asks and gives, the giver's line, and how many of
    /// the requested items were handed in so far.
    /// </summary>
    public class DailyQuestActiveInfo
    {
        public string questId;
        public string questTextKey;
        public string requestedItemId;
        public int requestedItemCount;
        public int collectedItemCount;
        public string rewardedItemId;
        public int rewardItemCount;
        public string bonusItemId;
        public int bonusItemCount;
        public float bonusChance;

        public DailyQuestActiveInfo()
        {
        }

        public DailyQuestActiveInfo(DailyQuestData data, string textKey)
        {
            questId = data.questId;
            questTextKey = textKey;
            requestedItemId = data.requestedItemId;
            requestedItemCount = data.requestedItemCount;
            rewardedItemId = data.rewardedItemId;
            rewardItemCount = data.rewardItemCount;
            bonusItemId = data.bonusItemId;
            bonusItemCount = data.bonusItemCount;
            bonusChance = data.bonusChance;
        }
    }
}
