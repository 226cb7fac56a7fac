using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Prefabs by name. Resources/Prefabs.txt lists, one a line, a prefab's name and then the
/// component types on its root; a name not listed is a bare object of that name. A line named
/// "Prefab/Child" adds a child of that name with its components ("Prefab/A/B" a child of A), one
/// child a line. As the prefab was wired: an empty array field is filled with the children named
/// after it, and a part's DrawnObject or UIButton field refers to the prefab's own (a row is its button). Each prefab is built once, under a hidden inactive root so that it never runs, and
/// instantiating it gives a fresh copy with its components.
/// </summary>
public static class PrefabDB
{
    const string k_PrefabListResourceName = "Prefabs";

    static GameObject                     s_root;
    static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
    static Dictionary<string, string[]>   s_componentTypeNames;
    static List<KeyValuePair<string, string[]>> s_childLines = new List<KeyValuePair<string, string[]>>();

    public static GameObject GetPrefab( string name )
    {
        // The root goes when every object is destroyed, and the prefabs with it.
        if( s_root == null ) {
            s_root = new GameObject( "PrefabDB" );
            s_root.SetActive( false );
            UnityEngine.Object.DontDestroyOnLoad( s_root );
            s_prefabs.Clear();
        }

        GameObject prefab;
        if( s_prefabs.TryGetValue( name, out prefab ) ) { return prefab; }

        prefab = new GameObject( name );
        prefab.transform.SetParent( s_root.transform, false );
        string[] typeNames;
        if( ComponentTypeNames.TryGetValue( name, out typeNames ) ) { AddComponents( prefab, typeNames ); }
        foreach( KeyValuePair<string, string[]> child in s_childLines ) {
            if( !child.Key.StartsWith( name + "/" ) ) { continue; }
            Transform parent = prefab.transform;
            string[] path = child.Key.Split( '/' );
            for( int i = 1; i < path.Length - 1 && parent != null; i++ ) { parent = parent.Find( path[i] ); }
            if( parent == null ) { GuiManager.ErrorMessage( "Prefab line " + child.Key + " names a parent that is not above it." ); continue; }
            GameObject childObj = new GameObject( path[path.Length - 1] );
            childObj.transform.SetParent( parent, false );
            AddComponents( childObj, child.Value );
        }
        foreach( Component component in prefab.GetComponentsInChildren<Component>( true ) ) { WireToPrefab( component, prefab ); }
        s_prefabs.Add( name, prefab );
        return prefab;
    }

    static void AddComponents( GameObject obj, string[] typeNames )
    {
        foreach( string typeName in typeNames ) {
            Type type = Type.GetType( typeName );
            if( type == null ) { GuiManager.ErrorMessage( "Prefab " + obj.name + " lists an unknown component type: " + typeName ); continue; }
            obj.AddComponent( type );
        }
    }

    static void WireToPrefab( Component component, GameObject prefab )
    {
        if( component is Transform ) { return; }
        foreach( FieldInfo field in component.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public ) ) {
            Type type = field.FieldType;
            Array array = field.GetValue( component ) as Array;
            if( array != null && array.Length == 0 ) {
                Type itemType = type.GetElementType();
                List<object> items = new List<object>();
                foreach( Transform child in component.transform ) {
                    if( child.name != field.Name ) { continue; }
                    if( itemType == typeof( GameObject ) )                  { items.Add( child.gameObject ); }
                    else if( typeof( Component ).IsAssignableFrom( itemType ) ) { items.Add( child.GetComponent( itemType ) ); }
                }
                if( items.Count == 0 ) { continue; }
                Array filled = Array.CreateInstance( itemType, items.Count );
                for( int i = 0; i < items.Count; i++ ) { filled.SetValue( items[i], i ); }
                field.SetValue( component, filled );
                continue;
            }
            // A blank placeholder is a child named after the field.
            Component placeholder = field.GetValue( component ) as Component;
            Component own = typeof( DrawnObject ).IsAssignableFrom( type ) || type == typeof( UIButton ) ? prefab.GetComponent( type ) : null;
            if( placeholder != null && own != null && placeholder.gameObject.name == field.Name && placeholder.transform.parent == component.transform ) {
                field.SetValue( component, own );
                UnityEngine.Object.DestroyImmediate( placeholder.gameObject );
            }
        }
    }

    static Dictionary<string, string[]> ComponentTypeNames {
        get {
            if( s_componentTypeNames != null ) { return s_componentTypeNames; }

            s_componentTypeNames = new Dictionary<string, string[]>();
            s_childLines = new List<KeyValuePair<string, string[]>>();
            TextAsset list = Resources.Load( k_PrefabListResourceName ) as TextAsset;
            if( list == null ) {
                GuiManager.ErrorMessage( "Could not find the prefab list " + k_PrefabListResourceName );
                return s_componentTypeNames;
            }
            foreach( string line in list.text.Split( '\n' ) ) {
                string[] words = line.Split( new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries );
                if( words.Length == 0 ) { continue; }
                string[] typeNames = new string[words.Length - 1];
                Array.Copy( words, 1, typeNames, 0, typeNames.Length );
                if( words[0].Contains( "/" ) ) { s_childLines.Add( new KeyValuePair<string, string[]>( words[0], typeNames ) ); }
                else                           { s_componentTypeNames[words[0]] = typeNames; }
            }
            return s_componentTypeNames;
        }
    }
}
