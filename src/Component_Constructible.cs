using UnityEngine;

/// <summary>
/// A build site bought from the build menu. Tapping it builds what it was bought for, which
/// takes its place.
/// </summary>
public class Component_Constructible : MonoBehaviour
{
    public string m_itemPrefabName = string.Empty;

    public void Init( BuildMenu_ItemDefinition def )
    {
        m_itemPrefabName = def.ObjectDef.PrefabName;
    }

    public void Build()
    {
        if( m_itemPrefabName == string.Empty ) {
            GuiManager.ErrorMessage( "Build site " + name + " was never told what to build." );
            return;
        }
        GetComponent<DrawnObject>().DestroyAndReplaceWith( MatchObjectDefinition.Definitions[m_itemPrefabName] );
    }
}
