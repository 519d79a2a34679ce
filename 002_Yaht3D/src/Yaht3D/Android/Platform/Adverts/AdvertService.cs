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
    private readonly AdView _adView;
    private bool _isInitialised;
    private bool _areAdsDisabled;

    public AdvertService(Activity activity, AdView adView, string appId, string bannerAdUnitId)
    {
        _adView = adView;
        _adView.Visibility = ViewStates.Gone;
    }

    private bool AreAdsOn => _isInitialised && !_areAdsDisabled;

    // No advert network is linked into this build: the ids, the test devices and the adverts are not used.
    public void RegisterInterstitialAdId(string key, string adUnitId, string fallbackKey)
    {
    }

    public void AddTestDevice(string deviceId)
    {
    }

    public void Initialise() => _isInitialised = true;

    public void DisableAds()
    {
        _areAdsDisabled = true;
        HideBanner();
    }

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
