using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Prefabs by name. Resources/Prefabs.txt lists, one a line, a prefab's name and then the
/// component types on its root; a name not listed is a bare object of that name. Each prefab is
/// built once, under a hidden inactive root so that it never runs, and instantiating it gives a
/// fresh copy with its components.
/// </summary>
public static class PrefabDB
{
    const string k_PrefabListResourceName = "Prefabs";

    static GameObject                     s_root;
    static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
    static Dictionary<string, string[]>   s_componentTypeNames;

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
        if( ComponentTypeNames.TryGetValue( name, out typeNames ) ) {
            foreach( string typeName in typeNames ) {
                Type type = Type.GetType( typeName );
                if( type == null ) { GuiManager.ErrorMessage( "Prefab " + name + " lists an unknown component type: " + typeName ); continue; }
                prefab.AddComponent( type );
            }
        }
        s_prefabs.Add( name, prefab );
        return prefab;
    }

    static Dictionary<string, string[]> ComponentTypeNames {
        get {
            if( s_componentTypeNames != null ) { return s_componentTypeNames; }

            s_componentTypeNames = new Dictionary<string, string[]>();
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
                s_componentTypeNames[words[0]] = typeNames;
            }
            return s_componentTypeNames;
        }
    }
}
