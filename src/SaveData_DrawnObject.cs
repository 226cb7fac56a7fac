using System.Collections.Generic;

/// <summary>
/// One board object as saved: what it is, where it stands, and the state of the parts it has.
/// Write and Read keep the same order; a part that the object lacks is a false "exists" flag.
/// </summary>
public class SaveData_DrawnObject
{
    public const int Format = 2;

    public ulong  m_guid;
    public string m_prefabName = string.Empty;

    // The cell it stands in, or -1 when it stands in none; then the position counts.
    public int    m_cellX = -1;
    public int    m_cellY = -1;
    public float  m_posX;
    public float  m_posY;

    public int    m_spawnChargesLeft;
    public bool   m_immuneToDeath;
    public string m_label = string.Empty;
    public List<SaveData_DrawnObject> m_loot = new List<SaveData_DrawnObject>();

    // Null when the object is no loot orb.
    public List<string> m_lootOrbTreasure;

    // Empty when the object is no build site.
    public string m_constructibleItem = string.Empty;

    // Null when the object is no dragon.
    public SaveData_Monster m_monsterData;

    public bool                 m_exists_monsterHome;
    public SaveData_MonsterHome m_monsterHomeComponent;

    public bool                m_exists_enemyNexus;
    public SaveData_EnemyNexus m_enemyNexusData;

    // A glass case's item and when its offer ends (UTC ticks); empty when the object is no case.
    public string m_dupeItem = string.Empty;
    public long   m_dupeOfferEnd;

    public SaveData_DrawnObject()
    {
    }

    public SaveData_DrawnObject( ES2Reader r )
    {
        Read( r );
    }

    /// <summary>
    /// The object's definition, or null when no definition has its prefab name.
    /// </summary>
    public MatchObjectDefinition Definition {
        get { return MatchObjectDefinition.Definitions.ContainsKey( m_prefabName ) ? MatchObjectDefinition.Definitions[m_prefabName] : null; }
    }

    public void Write( ES2Writer w )
    {
        w.Write( Format );
        w.Write( (long)m_guid );
        w.Write( m_prefabName );
        w.Write( m_cellX );
        w.Write( m_cellY );
        w.Write( m_posX );
        w.Write( m_posY );
        w.Write( m_spawnChargesLeft );
        w.Write( m_immuneToDeath );
        w.Write( m_label );

        w.Write( m_loot.Count );
        foreach( SaveData_DrawnObject loot in m_loot ) { loot.Write( w ); }

        w.Write( m_lootOrbTreasure != null );
        if( m_lootOrbTreasure != null ) {
            w.Write( m_lootOrbTreasure.Count );
            foreach( string prefabName in m_lootOrbTreasure ) { w.Write( prefabName ); }
        }

        w.Write( m_constructibleItem );

        w.Write( m_monsterData != null );
        if( m_monsterData != null ) { m_monsterData.Write( w ); }

        w.Write( m_exists_monsterHome );
        if( m_exists_monsterHome ) { m_monsterHomeComponent.Write( w ); }

        w.Write( m_exists_enemyNexus );
        if( m_exists_enemyNexus ) { m_enemyNexusData.Write( w ); }

        w.Write( m_dupeItem );
        w.Write( m_dupeOfferEnd );
    }

    public void Read( ES2Reader r )
    {
        int format = r.Read<int>();
        if( format < 1 ) {
            GuiManager.ErrorMessage( "Unsupported save format (" + format + ") when loading: " + this );
            return;
        }

        m_guid = (ulong)r.Read<long>();
        m_prefabName = r.Read<string>();
        m_cellX = r.Read<int>();
        m_cellY = r.Read<int>();
        m_posX = r.Read<float>();
        m_posY = r.Read<float>();
        m_spawnChargesLeft = r.Read<int>();
        m_immuneToDeath = r.Read<bool>();
        m_label = r.Read<string>();

        int numLoot = r.Read<int>();
        for( int i = 0; i < numLoot; i++ ) { m_loot.Add( new SaveData_DrawnObject( r ) ); }

        if( r.Read<bool>() ) {
            m_lootOrbTreasure = new List<string>();
            int numTreasure = r.Read<int>();
            for( int i = 0; i < numTreasure; i++ ) { m_lootOrbTreasure.Add( r.Read<string>() ); }
        }

        m_constructibleItem = r.Read<string>();

        if( r.Read<bool>() ) { m_monsterData = new SaveData_Monster( r ); }

        m_exists_monsterHome = r.Read<bool>();
        if( m_exists_monsterHome ) {
            m_monsterHomeComponent = new SaveData_MonsterHome();
            m_monsterHomeComponent.Read( r );
        }

        m_exists_enemyNexus = r.Read<bool>();
        if( m_exists_enemyNexus ) {
            m_enemyNexusData = new SaveData_EnemyNexus();
            m_enemyNexusData.Read( r );
        }

        if( format >= 2 ) {
            m_dupeItem = r.Read<string>();
            m_dupeOfferEnd = r.Read<long>();
        }
    }
}
