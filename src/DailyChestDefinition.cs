/*
 * Loads daily chest entries, each a step and a chest id, from a data sheet into a static list in
 * row order. A chest is then chosen by day count, wrapping around the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyChestDefinition
{
    private const string k_DataResourceFileName = "_Data_DailyChests";
    private const string k_TabName              = "DailyChests";

    public int Step;
    public string ChestId;

    public static List<DailyChestDefinition> Definitions = new List<DailyChestDefinition>();

    public DailyChestDefinition(ExcelRow row)
    {
        Step = (int) row["Step"];
        ChestId = (string) row["Chest ID"];
    }

    public static void LoadDailyChestDefinitions()
    {
        var excelDatabase = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);

        DailyChestDefinition definition = null;
        foreach(var row in excelDatabase.Rows)
        {
            // Rows whose Step cell is empty are skipped, so blank lines in the sheet produce no
            // entry.
            if (string.IsNullOrEmpty(row["Step"].String()))
            {
                continue;
            }

            definition = new DailyChestDefinition(row);
            Definitions.Add(definition);
        }
    }

    public static DailyChestDefinition GetChestDefinitionAfterDays(int index)
    {
        // Wraps the index around the list: with 7 definitions, index 9 gives entry 2. An empty
        // list makes this modulo throw, so the definitions must be loaded before this is called.
        index %= Definitions.Count;
        return Definitions[index];
    }
}
