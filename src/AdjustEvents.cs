using System;
using System.Collections.Generic;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.Analytics;
using BrataRen.MergeDragons;

/// <summary>
/// The milestone events for attribution (Adjust), sent through the analytics service with the
/// event token that the analytics context maps the event's name to. Each is sent once, on the
/// first launch that finds the milestone reached: 7 and 30 days since the first session, the
/// first purchase, and 10, 20, 30 and 100 levels won.
/// </summary>
public static class AdjustEvents
{
    const string k_sentKeyPrefix = "adjust_sent/";
    static readonly int[] k_levelsWonMilestones = { 10, 20, 30, 100 };

    public static void OnLaunch()
    {
        double daysPlayed = InnerMetrics.FirstSession == null ? 0 : TimeSpan.FromSeconds( (ulong)new TimeStamp() - (ulong)InnerMetrics.FirstSession ).TotalDays;
        TrySend( "event_day_7", daysPlayed >= 7 );
        TrySend( "event_day_30", daysPlayed >= 30 );
        TrySend( "event_first_purchase", InnerMetrics.NumPurchasesMade > 0 );

        int levelsWon = LevelDataManager.GetNumLevelsWon();
        foreach( int milestone in k_levelsWonMilestones )
        {
            TrySend( "event_level_" + milestone + "_complete", levelsWon >= milestone );
        }
    }

    static void TrySend( string eventName, bool reached )
    {
        if( !reached || GGServices.GetDB().GetBool( k_sentKeyPrefix + eventName, false ) ) { return; }

        var tokens = Context.GetInstance().GetData( AnalyticsServiceConstants.CONTEXT_NAME, AnalyticsServiceConstants.ADJUST_CUSTOM_EVENT_TOKEN_MAP ) as Dictionary<string, string>;
        if( tokens == null || !tokens.ContainsKey( eventName ) ) { return; }

        GGServices.GetAnalytics().TrackEvent( "adjust_event", new Dictionary<string, string> { { "event_name", eventName }, { "event_token", tokens[eventName] } } );
        GGServices.GetDB().SetBool( k_sentKeyPrefix + eventName, true, true );
    }
}
