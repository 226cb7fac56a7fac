/// <summary>
/// An enemy spawn nexus: which enemy it spawns and whether it has done so.
/// </summary>
public class SaveData_EnemyNexus
{
    public const int Format = 1;

    public string m_enemyPrefabName = string.Empty;
    public bool   m_spawned;

    public void Write( ES2Writer w )
    {
        w.Write( Format );
        w.Write( m_enemyPrefabName );
        w.Write( m_spawned );
    }

    public void Read( ES2Reader r )
    {
        int format = r.Read<int>();
        if( format >= 1 ) {
            m_enemyPrefabName = r.Read<string>();
            m_spawned = r.Read<bool>();
        }
    }
}
