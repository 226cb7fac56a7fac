using System.Collections.Generic;

/// <summary>
/// A named list of prefabs with weights, read from the loot tables sheet; a row a prefab, rows
/// with the same table ID make up one table.
/// </summary>
public class LootTable
{
    const string k_DataResourceFileName = "_Data_Loot Tables";
    const string k_TabName              = "Loot Tables";

    public class Entry
    {
        public string PrefabName;
        public int    Weight;
    }

    public string      ID;
    public List<Entry> Entries = new List<Entry>();

    public static UberDictionary<string, LootTable> Tables = new UberDictionary<string, LootTable>( "Tables", "LootTable.cs" );

    public static void LoadLootTables()
    {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

        foreach( ExcelRow row in db.Rows ) {
            string id = row["Loot Table"];
            // Rows without a table ID are blank or separator rows.
            if( id == string.Empty ) { continue; }

            if( !Tables.ContainsKey( id ) ) { Tables.Add( id, new LootTable { ID = id } ); }
            Tables[id].Entries.Add( new Entry { PrefabName = row["Prefab"], Weight = row["Weight"] } );
        }
    }
}
