using System;
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.Advertising;

/// <summary>
/// Rewarded videos through the advertising service that GGServices registers.
/// OnRewardedVideoLoaded is raised each time the service reports a rewarded video loaded.
/// </summary>
public static class GGAds
{
    public const string k_rewardedVideoUnit = "rewarded_video";

    public static event EventHandler OnRewardedVideoLoaded;

    public static void Init()
    {
        IAdvertising ads = GGServices.GetAds();
        ads.AddListener( AdEvent.LOADED, Event_AdLoaded );
        ads.EnableRewardedVideo();
    }

    /// <summary>
    /// Asks for a video unless one is loaded or on its way.
    /// </summary>
    public static void PrepareRewardedVideo()
    {
        IAdvertising ads = GGServices.GetAds();
        if( !ads.IsRewardedVideoLoaded( k_rewardedVideoUnit ) && !ads.IsRewardedVideoLoading( k_rewardedVideoUnit ) )
        {
            ads.PrepareRewardedVideo( k_rewardedVideoUnit );
        }
    }

    static void Event_AdLoaded( AdEvent adEvent, AdEventData data )
    {
        bool isRewardedVideo = data == null || data.adUnitInfo == null || data.adUnitInfo.adType == AdType.REWARDED_VIDEO;
        if( isRewardedVideo && OnRewardedVideoLoaded != null )
        {
            OnRewardedVideoLoaded( null, EventArgs.Empty );
        }
    }
}
