using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Objects packed inside a board object, such as a rucksack's reward, that come out onto the
/// board when it is opened.
/// </summary>
public class LootBundle
{
    public List<SaveData_DrawnObject> Items = new List<SaveData_DrawnObject>();

    public int Count { get { return Items.Count; } }

    public void Clear()
    {
        Items.Clear();
    }

    public void AddLoot( SaveData_DrawnObject item )
    {
        Items.Add( item );
    }

    public void AddLoot( GameObject prefab )
    {
        Items.Add( DrawnObject.Create_SaveData( MatchObjectDefinition.Definitions[prefab.name] ) );
    }

    /// <summary>
    /// Puts every object of the bundle in the free cells nearest a point, and empties it.
    /// </summary>
    public void Release( Vector3 at )
    {
        foreach( SaveData_DrawnObject item in Items ) {
            item.m_cellX = -1;
            item.m_posX = at.x;
            item.m_posY = at.y;
            DrawnObject released = DrawnObject.CreateFromSaveData( item );
            if( released != null ) { GoalManager.ObjectCreated( released ); }
        }
        Items.Clear();
    }
}
