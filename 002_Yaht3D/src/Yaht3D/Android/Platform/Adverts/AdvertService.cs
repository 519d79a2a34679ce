using System.Collections.Generic;
using Android.App;
using Android.Gms.Ads;
using Android.Views;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Android.Platform.Adverts;

/// <summary>
/// The banner (the AdView at the top of the screen) and the interstitial adverts. Nothing is shown, and the banner
/// measures 0, before Initialise (called once consent is settled) or after DisableAds (the player removed the adverts).
/// </summary>
public class AdvertService : IAdvertService
{
    private readonly Activity _activity;
    private readonly AdView _adView;
    private readonly string _appId;
    private readonly string _bannerAdUnitId;
    private readonly Dictionary<string, (string AdUnitId, string FallbackKey)> _interstitialAdIds = new();
    private readonly List<string> _testDeviceIds = new();
    private bool _isInitialised;
    private bool _areAdsDisabled;

    public AdvertService(Activity activity, AdView adView, string appId, string bannerAdUnitId)
    {
        _activity = activity;
        _adView = adView;
        _appId = appId;
        _bannerAdUnitId = bannerAdUnitId;
        _adView.Visibility = ViewStates.Gone;
    }

    private bool AreAdsOn => _isInitialised && !_areAdsDisabled;

    public void RegisterInterstitialAdId(string key, string adUnitId, string fallbackKey) =>
        _interstitialAdIds[key] = (adUnitId, fallbackKey);

    public void AddTestDevice(string deviceId) => _testDeviceIds.Add(deviceId);

    public void Initialise() => _isInitialised = true;

    public void DisableAds()
    {
        _areAdsDisabled = true;
        HideBanner();
    }

    // No advert network is linked into this build, so no interstitial (nor its fallback) is ever loaded to show.
    public void ShowInterstitialAd(string key)
    {
    }

    public int GetBannerAdHeightInPixels() => AreAdsOn ? _adView.Height : 0;

    public int GetBannerAdWidthInPixels() => AreAdsOn ? _adView.Width : 0;

    public void ShowBanner()
    {
        if (AreAdsOn)
        {
            _adView.Visibility = ViewStates.Visible;
        }
    }

    public void HideBanner() => _adView.Visibility = ViewStates.Gone;
}
