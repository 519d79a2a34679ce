/*
 * Wraps Google Mobile Ads behind the game's advert interface. The constructor configures the
 * banner and hides it. Initialise applies the test devices, starts the SDK and loads the banner,
 * and every show path is gated by AreAdsOn. Interstitials are registered under keys that each name
 * a fallback key. _isInterstitialAdPending blocks new requests from the moment one is made until
 * the advert is dismissed, fails to show, or both load attempts fail.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android.Views;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Android.Platform.Adverts;

/// <summary>
/// The banner (the AdView at the top of the screen) and the interstitial adverts, through Google Mobile Ads. Nothing is
/// shown, and the banner measures 0, before Initialise (called once consent is settled) or after DisableAds (the player
/// removed the adverts). One interstitial is loaded and shown at a time.
/// </summary>
public class AdvertService : IAdvertService
{
    private readonly Activity _activity;
    private readonly AdView _adView;
    /// <summary>
    /// Maps a key to its ad unit id and fallback key. Registering the same key again replaces the
    /// entry. A fallback key must itself be registered, or the fallback attempt throws.
    /// </summary>
    private readonly Dictionary<string, (string AdUnitId, string FallbackKey)> _interstitialAdIds = new();
    /// <summary>
    /// Read only in Initialise, so devices added after it have no effect.
    /// </summary>
    private readonly List<string> _testDeviceIds = new();
    private bool _isInitialised;
    private bool _areAdsDisabled;
    /// <summary>
    /// Requests made while this flag is set are dropped, not queued.
    /// </summary>
    private bool _isInterstitialAdPending;

    public AdvertService(Activity activity, AdView adView, string appId, string bannerAdUnitId)
    {
        _activity = activity;
        _adView = adView;
        _adView.AdUnitId = bannerAdUnitId;
        _adView.AdSize = AdSize.Banner;
        // Stays hidden until ShowBanner, which only shows it once ads are on.
        _adView.Visibility = ViewStates.Gone;
    }

    private bool AreAdsOn => _isInitialised && !_areAdsDisabled;

    public void RegisterInterstitialAdId(string key, string adUnitId, string fallbackKey) =>
        _interstitialAdIds[key] = (adUnitId, fallbackKey);

    public void AddTestDevice(string deviceId) => _testDeviceIds.Add(deviceId);

    public void Initialise()
    {
        MobileAds.RequestConfiguration = new RequestConfiguration.Builder().SetTestDeviceIds(_testDeviceIds).Build();
        MobileAds.Initialize(_activity);
        _adView.LoadAd(new AdRequest.Builder().Build());
        _isInitialised = true;
    }

    public void DisableAds()
    {
        _areAdsDisabled = true;
        HideBanner();
    }

    public void ShowInterstitialAd(string key)
    {
        if (AreAdsOn && !_isInterstitialAdPending)
        {
            _isInterstitialAdPending = true;
            LoadAndShowInterstitialAd(key, true);
        }
    }

    // Shows the key's advert once it has loaded; if it can't be loaded, the fallback key's advert is tried once.
    private void LoadAndShowInterstitialAd(string key, bool tryFallback)
    {
        // An unregistered key throws KeyNotFoundException from the dictionary lookup.
        var (adUnitId, fallbackKey) = _interstitialAdIds[key];
        InterstitialAd.Load(_activity, adUnitId, new AdRequest.Builder().Build(), new InterstitialAdLoadedCallback(
            interstitialAd =>
            {
                // The pending flag stays set while the advert is on screen. It is cleared when the
                // advert is dismissed or fails to show.
                interstitialAd.FullScreenContentCallback = new InterstitialAdClosedCallback(() => _isInterstitialAdPending = false);
                interstitialAd.Show(_activity);
            },
            () =>
            {
                if (tryFallback)
                {
                    // The retry passes false, so a fallback's own fallback is never tried. If the
                    // first load fails, the fallback is loaded; if that load also fails, the
                    // pending flag is cleared.
                    LoadAndShowInterstitialAd(fallbackKey, false);
                }
                else
                {
                    _isInterstitialAdPending = false;
                }
            }));
    }

    /// <summary>
    /// Reports 0 while ads are off, even if the view has a laid-out size.
    /// </summary>
    public int GetBannerAdHeightInPixels() => AreAdsOn ? _adView.Height : 0;

    public int GetBannerAdWidthInPixels() => AreAdsOn ? _adView.Width : 0;

    public void ShowBanner()
    {
        if (AreAdsOn)
        {
            _adView.Visibility = ViewStates.Visible;
        }
    }

    /// <summary>
    /// Hides the banner unconditionally, unlike ShowBanner, which checks AreAdsOn first.
    /// </summary>
    public void HideBanner() => _adView.Visibility = ViewStates.Gone;

    private class InterstitialAdLoadedCallback : InterstitialAdLoadCallback
    {
        private readonly Action<InterstitialAd> _loaded;
        private readonly Action _failed;

        public InterstitialAdLoadedCallback(Action<InterstitialAd> loaded, Action failed)
        {
            _loaded = loaded;
            _failed = failed;
        }

        public override void OnAdLoaded(InterstitialAd interstitialAd) => _loaded(interstitialAd);

        public override void OnAdFailedToLoad(LoadAdError loadAdError) => _failed();
    }

    private class InterstitialAdClosedCallback : FullScreenContentCallback
    {
        private readonly Action _closed;

        public InterstitialAdClosedCallback(Action closed) => _closed = closed;

        public override void OnAdDismissedFullScreenContent() => _closed();

        public override void OnAdFailedToShowFullScreenContent(AdError adError) => _closed();
    }
}
