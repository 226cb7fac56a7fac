/*
 * Loads a spreadsheet tab that maps egg names to chest and vault sets. Lookups return the egg's
 * chest or vault MatchObjectDefinition, or null when the egg is not in the map or its set is
 * marked with a null chest or vault.
 */
using UnityEngine;


public class EggNestChestMap
{
	const string k_resourceFileName = "_Data_EggNestChestMap";
	const string k_TabName = "EggNestChestMap";

	public static UberDictionary<string, EggNestChestSet>  Map = new UberDictionary<string, EggNestChestSet>( "Map", "EggNestChestMap.cs" );

	public static void Load()
	{
		var db = new ExcelTextDatabase( k_resourceFileName, k_TabName );

		foreach( var row in db.Rows )
		{
			var eggName = (string)row[ "Egg" ];
			// Rows with a blank egg name are skipped.
			if( eggName == string.Empty ) continue;
			var set = new EggNestChestSet( eggName, row );
			Map.Add( eggName, set );
		}
	}

	public static MatchObjectDefinition TryGetChestDefinition( string forEgg )
	{
		if( !Map.ContainsKey( forEgg ) ) return null;
		if( Map[forEgg].NullChest ) return null;
		return MatchObjectDefinition.Definitions[ Map[forEgg].EggChestPrefabName ];
	}

	public static MatchObjectDefinition TryGetVaultDefinition( string forEgg )
	{
		if( !Map.ContainsKey( forEgg ) ) return null;
		if( Map[forEgg].NullVault ) return null;
		return MatchObjectDefinition.Definitions[ Map[forEgg].NestVaultPrefabName ];
	}
}
