using UnityEngine;
using System;

/// <summary>
/// The game's dialogs and error reports. The dialogs (modals) are in GuiManager_Modals.cs.
/// </summary>
public partial class GuiManager
{
    /// <summary>
    /// Reports an error in the log; play goes on.
    /// </summary>
    public static void ErrorMessage( string message )
    {
        Debug.LogError( message );
    }

    public static void ErrorMessage( Exception e, string message )
    {
        Debug.LogError( message + "\n" + e );
    }
}
