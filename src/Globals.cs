using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide values from the Globals sheet, plus small helpers used everywhere.
/// </summary>
public static partial class Globals
{
    const string k_DataResourceFileName = "_Data_Globals";
    const string k_TabName              = "Globals";
    const string k_baseStoragePrefix    = "Base Storage: ";

    /// <summary>
    /// How much of each currency the player can hold before any storage is built; filled by Init
    /// from the "Base Storage: <Currency>" rows.
    /// </summary>
    public static Dictionary<CurrencyID, int> CurrencyBaseStorageAmounts = new Dictionary<CurrencyID, int>();

    public static void Init()
    {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );
        UberDictionary<string, ExcelCell> vars = db.GetTwoColumnDictionary( "Variable", "Value" );

        CurrencyBaseStorageAmounts.Clear();
        foreach( CurrencyID currency in Enum.GetValues( typeof( CurrencyID ) ) ) {
            string key = k_baseStoragePrefix + currency;
            if( vars.ContainsKey( key ) ) {
                CurrencyBaseStorageAmounts[currency] = vars[key];
            } else {
                GuiManager.ErrorMessage( "Globals sheet has no [" + key + "] row." );
                CurrencyBaseStorageAmounts[currency] = 0;
            }
        }
    }

    /// <summary>
    /// Parses an enum by its exact name; an unknown name is reported and gives the enum's default.
    /// </summary>
    public static T GetEnumValue<T>( string name )
    {
        try {
            return (T)Enum.Parse( typeof( T ), name );
        } catch( Exception e ) {
            GuiManager.ErrorMessage( e, "Could not convert [" + name + "] to a " + typeof( T ).Name + "." );
            return default( T );
        }
    }

    public static float Random( float min, float max )
    {
        return UnityEngine.Random.Range( min, max );
    }

    /// <summary>
    /// Both ends are included: RandomInt(0, 2) gives 0, 1 or 2.
    /// </summary>
    public static int RandomInt( int min, int max )
    {
        return UnityEngine.Random.Range( min, max + 1 );
    }

    /// <summary>
    /// True with the given probability, 0 to 1.
    /// </summary>
    public static bool Chance( float probability )
    {
        return UnityEngine.Random.value < probability;
    }

    public static T RandomElement<T>( T[] array )
    {
        return array[UnityEngine.Random.Range( 0, array.Length )];
    }

    public static GameObject CreateFromPrefab( string prefabName )
    {
        return CreateFromPrefab( PrefabDB.GetPrefab( prefabName ) );
    }

    public static GameObject CreateFromPrefab( GameObject prefab )
    {
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate( prefab );
        obj.name = prefab.name;
        return obj;
    }

    public static GameObject CreateFromPrefabAt( string prefabName, Vector3 position )
    {
        GameObject obj = CreateFromPrefab( prefabName );
        obj.transform.position = position;
        return obj;
    }

    /// <summary>
    /// Spawns a particle effect under the parent, placed over the widget.
    /// </summary>
    public static GameObject CreateParticlesOverUI( string prefabName, UIWidget overWidget, GameObject parent )
    {
        GameObject obj = CreateUIParticles( prefabName, parent );
        obj.transform.position = overWidget.transform.position;
        return obj;
    }

    /// <summary>
    /// Spawns a particle effect as a child of the UI object, at its place.
    /// </summary>
    public static GameObject CreateUIParticles( string prefabName, GameObject parent )
    {
        GameObject obj = CreateFromPrefab( prefabName );
        obj.transform.SetParent( parent.transform, false );
        return obj;
    }

    const string k_feedbackEmail = "feedback@gamehints.example";

    public static void LogUnityMessage( string message )
    {
        Debug.Log( message );
    }

    public static void GarbageCollect()
    {
        GC.Collect();
    }

    /// <summary>
    /// Opens a mail to the developers with the subject filled in.
    /// </summary>
    public static void SendFeedbackEmail_General( string subject )
    {
        Application.OpenURL( "mailto:" + k_feedbackEmail + "?subject=" + Uri.EscapeDataString( subject ) );
    }

    public static void SendFeedbackEmail_Negative()
    {
        SendFeedbackEmail_General( "Feedback" );
    }

    /// <summary>
    /// 1234567 gives "1,234,567".
    /// </summary>
    public static string FormatWithCommas( long value )
    {
        return value.ToString( "#,0", System.Globalization.CultureInfo.InvariantCulture );
    }

    /// <summary>
    /// The material that shows an object as a black silhouette.
    /// </summary>
    public static Material HSV_BLACK_Material = new Material();
}
