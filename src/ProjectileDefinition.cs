/// <summary>
/// Something an enemy throws: its prefab, speed and the damage it does, kept by ID.
/// </summary>
public class ProjectileDefinition
{
    const string k_DataResourceFileName = "_Data_Projectiles";
    const string k_TabName              = "Projectiles";

    public string ID;
    public string PrefabName;
    public float  Speed;
    public int    Damage;

    /// <summary>
    /// Filled by LoadProjectileDefinitions and keyed by each definition's ID.
    /// </summary>
    public static UberDictionary<string, ProjectileDefinition> Definitions = new UberDictionary<string, ProjectileDefinition>( "Definitions", "ProjectileDefinition.cs" );

    public ProjectileDefinition( ExcelRow row )
    {
        ID         = row["Projectile ID"];
        PrefabName = row["Prefab"];
        Speed      = row["Speed"];
        Damage     = row["Damage"];
    }

    public static void LoadProjectileDefinitions()
    {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

        foreach( ExcelRow row in db.Rows ) {
            // Rows with no Projectile ID value are skipped and make no definition.
            if( !row["Projectile ID"].HasValue ) { continue; }
            ProjectileDefinition def = new ProjectileDefinition( row );
            Definitions.Add( def.ID, def );
        }
    }
}
