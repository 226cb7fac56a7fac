/*
 * Loads monster definitions from one sheet of the spreadsheet text data. Each row with a Prefab
 * value becomes a MonsterDefinition. The base fields are filled first, then the monster fields,
 * and the definition is added to the shared definition dictionary. The fields are assigned
 * directly from cells through ExcelCell's implicit conversions.
 */
using UnityEngine;
using System;

public class MonsterDefinition : BeingDefinition {
    const string k_DataResourceFileName = "_Data_Monster Definitions";
    const string k_MonsterDataTabName   = "Monster Definitions";
    const float  k_fastSpeedMultiplierOnWalkSpeed = 2.0f;

    public MonsterTypeID MonsterType;
    public int           DragonPower;
    public bool          Harvests;
    public int           WorkCapacity;
    public float         HarvestSpeedMultiplier = 1.0f;
    public float         BuildSpeedMultiplier = 1.0f;

    // Load code.
    public static void LoadMonsterDefs() {
        LoadSheet(k_MonsterDataTabName);
    }

    static void LoadSheet( string sheetName ) {
        ExcelTextDatabase data = new ExcelTextDatabase( k_DataResourceFileName, sheetName );
        MonsterDefinition newDef = null;

        foreach( ExcelRow row in data.Rows ) {
            // Rows with an empty Prefab cell are skipped, so blank separator rows make no
            // definition.
            if( (string)row[ "Prefab" ] == string.Empty ) { continue; }

            newDef = new MonsterDefinition();
            newDef.LoadRowBaseData( row );
            newDef.LoadRowMonsterData( row );
            AddDefinitionToDictionary( newDef );
        }
    }

    // LoadRow Code.
    void LoadRowMonsterData( ExcelRow row ) {
        Type                          = MatchObjectDefinitionTypeID.Monster;
        Harvests                      = row["Harvests"];
        // An empty Harvest Multiplier cell converts to 0. Build Multiplier below is only read when
        // its cell has a value, so it otherwise keeps its 1.0 default.
        HarvestSpeedMultiplier        = row["Harvest Multiplier"];
        WalkSpeed                     = row[ "Walk Speed" ];
		// FastSpeed is always twice WalkSpeed, for example a walk speed of 1.5 gives 3.
		FastSpeed					  = WalkSpeed * k_fastSpeedMultiplierOnWalkSpeed;
		CarrySpeed					  = row[ "Carry Speed" ];
		MonsterType                   = row[ "Type" ].Enum<MonsterTypeID>();
		DragonPower                   = row[ "Dragon Power" ];
        WorkCapacity                  = row["Work Capacity"];
        if (row["Build Multiplier"].HasValue) {
            BuildSpeedMultiplier = row["Build Multiplier"];
        }
        
		//HUD Additions
		if( MonsterType != MonsterTypeID.Normal ) { InfoPanelHeadlineText += " " + MonsterType.ToString(); }

        RequiresCellPlacement         = false;
        ImmuneToDeathComponent        = true;
    }
}
