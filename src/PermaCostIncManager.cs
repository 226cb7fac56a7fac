/// <summary>
/// Keeps a running price increment for each tag. Each purchase adds its amount under its tag,
/// starting from 0. Lookups return 0 for tags never bought. The whole dictionary is placed into
/// save data objects and replaced from them on load.
/// </summary>
public static class PermaCostIncManager {

	public static UberDictionary<string, int> PermaIncrements = new UberDictionary<string, int>("PermaIncrements", "PermaCostIncManager.cs");

	public static int GetIncrementValue(string tag) {
		if (! PermaIncrements.ContainsKey(tag)) { return 0; }
		return PermaIncrements[tag];
	}

	public static void ItemPurchasedWithIncrementTag(string tag, int incrementAmount) {
		if (! PermaIncrements.ContainsKey(tag)) {
			PermaIncrements.Add(tag, 0);
		}
		PermaIncrements[tag] += incrementAmount;
	}

	public static SaveData_PermaCostIncs GetSaveDataObject() {
		SaveData_PermaCostIncs obj = new SaveData_PermaCostIncs();
		obj.PermaIncrements = PermaIncrements;
		return obj;
	}

	public static void InitFromSaveData(SaveData_PermaCostIncs data) {
		PermaIncrements = data.PermaIncrements;
	}
}
