using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// The game's analytics calls. Tracking is on until the player turns it off in the settings; the
/// choice is kept in PlayerPrefs. Nothing is sent while it is off.
/// </summary>
public static class Track
{
    const string k_enabledKey = "track_enabled";

    public static bool Enabled
    {
        get { return PlayerPrefs.GetInt( k_enabledKey, 1 ) == 1; }
    }

    public static bool Disabled
    {
        get { return !Enabled; }
    }

    public static void Enable()
    {
        SetEnabled( true );
    }

    public static void Disable()
    {
        SetEnabled( false );
    }

    static void SetEnabled( bool enabled )
    {
        PlayerPrefs.SetInt( k_enabledKey, enabled ? 1 : 0 );
        PlayerPrefs.Save();
    }

    public static void LevelLoadSuccessful( string levelID )
    {
        UnityCustomEventSender.MatchDragons_LoadLevel( levelID, true );
    }

    public static void ErrorLoadingLevel( string levelID )
    {
        UnityCustomEventSender.MatchDragons_LoadLevel( levelID, false );
    }

    public static void PreRatingPopup_LoveIt()
    {
        UnityCustomEventSender.MatchDragons_Rating_PreDialog( "yes" );
    }

    public static void PreRatingPopup_Meh()
    {
        UnityCustomEventSender.MatchDragons_Rating_PreDialog( "no" );
    }

    public static void UnirateError( string error )
    {
        UnityCustomEventSender.MatchDragons_UnirateError( error );
    }

    /// <summary>
    /// Only purchases with gems are reported: the item bought and the gems spent on it.
    /// </summary>
    public static void PurchasedStoreOrBuildItem( string itemID, int cost, CurrencyID currency )
    {
        if( currency != CurrencyID.Premium ) { return; }

        UnityCustomEventSender.MatchDragons_ItemBoughtForGems( itemID );
        UnityCustomEventSender.MatchDragons_SpendGems( itemID, cost );
    }

    public static void SettingChanged( string setting, bool isOn )
    {
        Send( "Setting_Changed", new Dictionary<string, object> { { "setting", setting }, { "on", isOn } } );
    }

    public static void TutorialSettingChanged( bool isOn )
    {
        SettingChanged( "Tutorial", isOn );
    }

    public static void ResetTutorial()
    {
        Send( "Tutorial_Reset", new Dictionary<string, object>() );
    }

    static void Send( string eventName, Dictionary<string, object> eventData )
    {
        if( Disabled || Application.isEditor ) { return; }

        Analytics.CustomEvent( eventName, eventData );
    }
}
