/*
 * Loads enemy spawn scenarios from a data sheet into a static dictionary keyed by scenario ID.
 * Each row with a non-empty ID becomes one definition: the total and concurrent enemy limits, the
 * level, spawn-count and spawn-timer ranges, and optional onslaught wave settings. The onslaught
 * settings are read only when the row gives an onslaught interval.
 */
using UnityEngine;

public class EnemyScenarioDefinition
{
	private const string k_DataResourceFileName = "_Data_Enemy Scenarios";
	private const string k_DataTabName = "Enemy Scenarios";

	public string ID;
	public int TotalEnemiesAllowed;
	public float MaxConcurrentEnemies;
	public RangeI EnemyLevelsRange;
	public RangeI SpawnAtOnceRange;
	public RangeF SpawnTimerRange;

	/// <summary>
	/// Stays false, and the onslaught fields keep their defaults, for rows without an onslaught
	/// interval.
	/// </summary>
	public bool HasOnslaughts = false;
	public RangeF Onslaught_BetweenWaveTimeRange;
	public RangeF Onslaught_WaveDurationTimeRange;
	public RangeI Onslaught_NumEnemiesRange;
	public float Onslaught_WaveEnemyAdditiveMutliplier = 0;

	public static UberDictionary<string, EnemyScenarioDefinition> Scenarios = new UberDictionary<string, EnemyScenarioDefinition>("Enemy Scenarios", "EnemyScenarioDefinition");

	public EnemyScenarioDefinition(ExcelRow row)
	{
		ID = (string)row["Scenario ID"];
		TotalEnemiesAllowed = (int)row["Total Enemies"];
		MaxConcurrentEnemies = (float)row["Max Concurrent Enemies"];
		EnemyLevelsRange = (RangeI)row["Enemy Level Range"];
		SpawnTimerRange = (RangeF)row["Spawn Timer Range"];
		SpawnAtOnceRange = (RangeI)row["Spawn At Once Range"];

		// Only the interval cell decides; when it has a value, the other three onslaught cells are
		// cast as well.
		if(row["Onslaught: Every Time Range"].HasValue)
		{
			HasOnslaughts = true;
			Onslaught_BetweenWaveTimeRange = (RangeF)row["Onslaught: Every Time Range"];
			Onslaught_WaveDurationTimeRange = (RangeF)row["Onslaught: Lasts For Seconds"];
			Onslaught_NumEnemiesRange = (RangeI)row["Onslaught: Num Enemies Range"];
			Onslaught_WaveEnemyAdditiveMutliplier = (float)row["Onslaught: Enemy Count Additional Multiplier Per Wave"];
		}
	}

	public static void LoadEnemyScenarioDefs()
	{
		LoadSheet(k_DataTabName);
	}

	static void LoadSheet(string sheetName)
	{
		ExcelTextDatabase excelDatabase = new ExcelTextDatabase(k_DataResourceFileName, sheetName);

		EnemyScenarioDefinition enemyScenarioDefinition = null;
		
		foreach(var row in excelDatabase.Rows)
		{
			// A row with an empty scenario ID is skipped and produces no definition.
			if ((string)row["Scenario ID"] == string.Empty)
			{
				continue;
			}

			enemyScenarioDefinition = new EnemyScenarioDefinition(row);
			// Keyed by the definition's own ID, so later lookups use the sheet's Scenario ID text.
			Scenarios.Add(enemyScenarioDefinition.ID, enemyScenarioDefinition);
		}
	}
}
