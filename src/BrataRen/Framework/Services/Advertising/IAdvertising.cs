using System;

namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// An ad network, as the game calls it: rewarded videos by ad unit, and listeners for their
    /// events.
    /// </summary>
    public interface IAdvertising
    {
        void EnableRewardedVideo();
        void PrepareRewardedVideo(string adUnitId);
        bool IsRewardedVideoLoaded(string unitType);
        bool IsRewardedVideoLoading(string unitType);

        void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false);
    }
}
