/// <summary>
/// Enemy definitions, loaded from their own sheet into MatchObjectDefinition.Definitions.
/// Projectiles must be loaded first.
/// </summary>
public class EnemyDefinition : BeingDefinition
{
    const string k_DataResourceFileName = "_Data_Enemy Definitions";
    const string k_TabName              = "Enemy Definitions";

    public ProjectileDefinition Projectile;

    public static void LoadEnemyDefs()
    {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

        foreach( ExcelRow row in db.Rows ) {
            if( (string)row["Prefab"] == string.Empty ) { continue; }

            EnemyDefinition newDef = new EnemyDefinition();
            newDef.LoadRowBaseData( row );
            newDef.LoadRowEnemyData( row );
            AddDefinitionToDictionary( newDef );
        }
    }

    void LoadRowEnemyData( ExcelRow row )
    {
        Type      = MatchObjectDefinitionTypeID.Enemy;
        WalkSpeed = row["Walk Speed"];
        FastSpeed = WalkSpeed;
        // An enemy without a projectile fights only up close.
        if( row["Projectile"].HasValue ) {
            Projectile = ProjectileDefinition.Definitions[(string)row["Projectile"]];
        }

        RequiresCellPlacement = false;
    }
}
