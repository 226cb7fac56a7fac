using System;

namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// An ad network: banners, interstitials and rewarded videos by ad unit, and listeners for
    /// their events.
    /// </summary>
    public interface IAdvertising
    {
        bool IsBannerShown();
        void ShowBanner();
        void HideBanner();
        void SetBannerPosition(BannerPosition bannerPosition);

        void ShowInterstitial(string adUnitId, bool reloadAfterDismiss = false);
        void PrepareInterstitial(string adUnitId);
        bool IsInterstitialLoaded(string adUnitId);
        bool IsInterstitialLoading(string adUnitId);
        bool CanShowInterstitial(string adUnitId);

        void EnableRewardedVideo();
        void PrepareRewardedVideo(string adUnitId);
        void ShowRewardedVideo(string adUnitId, bool reloadAfterDismiss = false);
        bool IsRewardedVideoLoaded(string unitType);
        bool IsRewardedVideoLoading(string unitType);
        bool CanShowRewardedVideo(string unitType);

        void ResetListeners();
        void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false);
        void RemoveListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack);
    }
}
