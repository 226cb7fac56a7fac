/*
 * Plain data for chalice test settings; a null nullable field means no value was given.
 */
using System.Collections.Generic;

namespace BrataRen.MergeDragons
{
	public class ChaliceTestData
	{
		public int? chaliceCap;
		public int? startingChaliceCount;

		public int? chaliceRefreshDurationSeconds;

		public Dictionary<string, int> chaliceCostByLevelId;
	}
}
