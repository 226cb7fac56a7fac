using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A reward orb: a board object that carries more objects inside it. Tapping it pops the orb;
/// the treasure drops around it and the object itself stays.
/// </summary>
public class LootOrb : MonoBehaviour
{
    public List<string> m_treasurePrefabNames = new List<string>();

    /// <summary>
    /// A new orb around an object of the given prefab, not yet put in a cell.
    /// </summary>
    public static DrawnObject Create( GameObject prefab )
    {
        DrawnObject orb = DrawnObject.Create( prefab, null, 0f );
        if( orb != null ) { orb.gameObject.AddComponent<LootOrb>(); }
        return orb;
    }

    public void AddTreasure( GameObject prefab )
    {
        m_treasurePrefabNames.Add( prefab.name );
    }

    public void Open()
    {
        DrawnObject owner = GetComponent<DrawnObject>();
        foreach( string prefabName in m_treasurePrefabNames ) {
            DrawnObject.CreateAtPointAndSwoopToFreeCell( prefabName, owner.DrawnCenter );
        }
        m_treasurePrefabNames.Clear();
        owner.SetLabel( string.Empty );
        Destroy( this );
    }
}
