/*
 * Implements the advertising, provider and analytics-dependency interfaces with no behaviour.
 * Lifecycle, show, hide, prepare and listener methods do nothing, and every query returns false.
 * Callers therefore see no banner shown and no interstitial or rewarded video loaded, loading or
 * ready to show, and listeners added here are never called.
 */
using System;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.Analytics;

public class DummyAndroidAdAdapter : IAdvertising, IProvider, IHasOPDependency<IAnalytics>
{

    public void Awake()
    {

    }


    public void Start()
    {

    }


    public void Destroy()
    {

    }


    public void RegisterProvider(IAnalytics provider)
    {

    }

    //Banner Ads

    public bool IsBannerShown()
    {
        // Always false, because ShowBanner does nothing.
        return false;
    }

    public void ShowBanner()
    {

    }

    public void HideBanner()
    {

    }

    public void SetBannerPosition(BannerPosition bannerPosition)
    {

    }

    //Interstitial Ads

    public void ShowInterstitial(string adUnitId, bool reloadAfterDismiss = false)
    {

    }

    public void PrepareInterstitial(string adUnitId)
    {

    }

    public bool IsInterstitialLoaded(string adUnitId)
    {
        return false;
    }

    public bool IsInterstitialLoading(string adUnitId)
    {
        return false;
    }

    public bool CanShowInterstitial(string adUnitId)
    {
        // False for every ad unit, so callers that check this before ShowInterstitial never show
        // one.
        return false;
    }

    //Rewarded Videos

    public void EnableRewardedVideo()
    {

    }

    public void PrepareRewardedVideo(string adUnitId)
    {

    }

    public void ShowRewardedVideo(string adUnitId, bool reloadAfterDismiss = false)
    {

    }

    public bool IsRewardedVideoLoaded(string unitType)
    {
        return false;
    }

    public bool IsRewardedVideoLoading(string unitType)
    {
        return false;
    }

    public bool CanShowRewardedVideo(string unitType)
    {
        return false;
    }

    //Listeners

    public void ResetListeners()
    {

    }

    /// <summary>
    /// The callback is discarded, so no AdEvent ever reaches it, and RemoveListener has nothing to
    /// remove.
    /// </summary>
    public void AddListener(AdEvent eventType, System.Action<AdEvent, AdEventData> callBack, bool singleFire = false)
    {

    }

    public void RemoveListener(AdEvent eventType, System.Action<AdEvent, AdEventData> callBack)
    {

    }

}
