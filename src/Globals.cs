using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide values from the Globals sheet, plus small helpers used everywhere.
/// </summary>
public static class Globals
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
}
