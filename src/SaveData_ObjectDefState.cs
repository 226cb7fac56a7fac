using System.Collections.Generic;

/// <summary>
/// How far the player has got with finding each object, by prefab name. Objects not yet found are
/// left out.
/// </summary>
public class SaveData_ObjectDefState
{
    const string k_saveFileName = "_ObjectDefState";

    public static string SaveFileName { get { return k_saveFileName + ".txt"; } }

    public const int Format = 1;

    public Dictionary<string, DiscoveryItemStateID> m_discoveryStates = new Dictionary<string, DiscoveryItemStateID>();

    public SaveData_ObjectDefState()
    {
    }

    public SaveData_ObjectDefState( ES2Reader r )
    {
        Read( r );
    }

    public void Write( ES2Writer w )
    {
        w.Write( Format );
        w.Write( m_discoveryStates.Count );
        foreach( var state in m_discoveryStates )
        {
            w.Write( state.Key );
            w.Write( state.Value );
        }
    }

    public void Read( ES2Reader r )
    {
        if( r.Read<int>() >= 1 )
        {
            int count = r.Read<int>();
            for( int i = 0; i < count; i++ ) { m_discoveryStates[r.Read<string>()] = r.Read<DiscoveryItemStateID>(); }
        }
    }
}
