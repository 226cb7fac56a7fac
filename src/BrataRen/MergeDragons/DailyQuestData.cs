namespace BrataRen.MergeDragons
{
	/// <summary>
	/// One daily quest from the sheet: the items asked for, the reward, the bonus with its chance,
	/// and the range of levels won, with a weight, that decide when it is offered.
	/// </summary>
	public class DailyQuestData
	{
		public string questId;
		public RangeI levelRange;
		public int weight;

		public string requestedItemId;
		public int requestedItemCount;
		public string rewardedItemId;
		public int rewardItemCount;
		public string bonusItemId;
		public int bonusItemCount;
		public float bonusChance;

		public DailyQuestData( ExcelRow row )
		{
			questId = row["Quest ID"];
			levelRange = row["Levels Won"];
			weight = row["Weight"];

			requestedItemId = row["Request Item"];
			requestedItemCount = row["Request Count"];
			rewardedItemId = row["Reward Item"];
			rewardItemCount = row["Reward Count"];
			bonusItemId = row["Bonus Item"];
			bonusItemCount = row["Bonus Count"];
			bonusChance = row["Bonus Chance"];
		}
	}
}
