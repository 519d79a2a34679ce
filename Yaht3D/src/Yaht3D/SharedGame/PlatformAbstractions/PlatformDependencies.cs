/*
 * Wires the Android implementations of the game's platform services into the game's service
 * container at startup. The constructor only keeps the activity, views, context and ad view.
 * RegisterPlatformDependencies then creates the text, feedback, rating, advert, consent and
 * purchase services, reading the navigation, settings and event-aggregator services already
 * registered and handing them to the new ones. The advert manager is built last because it takes
 * the consent, advert and purchase services created before it.
 */
using System.Diagnostics.CodeAnalysis;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Views;
using Android.Widget;
using Plugin.DeviceInfo.Abstractions;
using Prism.Events;
using Yaht3D.Android.Platform;
using Yaht3D.Android.Platform.Adverts;
using Yaht3D.Droid.Platform;
using Yaht3D.GameSparksIntegration;
using Yaht3D.SharedGame;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.PlatformAbstractions;

public class PlatformDependencies : IPlatformDependencies
{
    private readonly Activity _activity;
    private readonly View _parentView;
    private readonly Context _context;
    private readonly TextView _textView;
    private readonly AdView _adView;

    private const string TEST_KINDLE_DEVICE_ID = "TEST_DEVICE_ID_1";
    private const string TEST_SAMSUNG_DEVICE_ID = "TEST_DEVICE_ID_2";
    private const string TEST_NOKIA_ONE_PLUS_DEVICE_ID = "TEST_DEVICE_ID_3";
    private const string TEST_MY_PIXEL_6_DEVICE_ID = "TEST_DEVICE_ID_4";

    private const string appId = "ADMOB_APP_ID";
    private const string offlineGameInterstitialAdId = "ADMOB_OFFLINE_GAME_INTERSTITIAL_AD_ID";
    private const string offlineGameVideoInterstitialAdId = "ADMOB_OFFLINE_GAME_VIDEO_INTERSTITIAL_AD_ID";
    private const string offlineChallengeInterstitialAdId = "ADMOB_OFFLINE_CHALLENGE_INTERSTITIAL_AD_ID";
    private const string offlineChallengeVideoInterstitialAdId = "ADMOB_OFFLINE_CHALLENGE_VIDEO_INTERSTITIAL_AD_ID";
    private const string adMobPublisherId = "ADMOB_PUBLISHER_ID";

    public PlatformDependencies(Activity activity, View parentView, Context context, TextView textView, AdView adView)
    {
        _activity = activity;
        _parentView = parentView;
        _context = context;
        _textView = textView;
        _adView = adView;
    }

    [SuppressMessage("ReSharper", "StringLiteralTypo")]
    public void RegisterPlatformDependencies(Game1 game)
    {
        game.Services.AddService<ITextEntryPromptService>(new TextEntryPromptService(
            _activity,
            _parentView,
            _context));

        game.Services.AddService<ITextToTextureService>(new TextToTextureService(_parentView, _textView));

        game.Services.AddService<IGameSparksManager>(new GameSparksManager(new GSPlatform(_activity)));
        game.Services.AddService<ISendFeedbackService>(new SendFeedbackService(_activity));

        // Read from the container rather than created, so they must be registered before this
        // method runs for the rating service and advert manager to receive them.
        INavigationService navigationService = game.Services.GetService<INavigationService>();
        ISettingsService settingsService = game.Services.GetService<ISettingsService>();

        game.Services.AddService<IRateMyAppService>(new RateMyAppService(_activity, settingsService, navigationService));

        // Like the app id, each ad unit id below is passed through TransformString with a second
        // argument of 1 before use.
        AdvertService advertService = new AdvertService(_activity, _adView,
            StringObfuscator.TransformString(appId, 1),
            string.Empty);

        // Interstitials are registered in pairs whose third argument names the other member: game
        // with game video and challenge with challenge video, each pointing at the other.
        advertService.RegisterInterstitialAdId("offlineGameInterstitial",
            StringObfuscator.TransformString(offlineGameInterstitialAdId, 1),
            "offlineGameVideoInterstitial");
        advertService.RegisterInterstitialAdId("offlineGameVideoInterstitial",
            StringObfuscator.TransformString(offlineGameVideoInterstitialAdId, 1),
            "offlineGameInterstitial");

        advertService.RegisterInterstitialAdId("offlineChallengeInterstitial",
            StringObfuscator.TransformString(offlineChallengeInterstitialAdId, 1),
            "offlineChallengeVideoInterstitial");
        advertService.RegisterInterstitialAdId("offlineChallengeVideoInterstitial",
            StringObfuscator.TransformString(offlineChallengeVideoInterstitialAdId, 1),
            "offlineChallengeInterstitial");

        // Registers four device ids with the advert service through AddTestDevice.
        advertService.AddTestDevice(TEST_KINDLE_DEVICE_ID);
        advertService.AddTestDevice(TEST_SAMSUNG_DEVICE_ID);
        advertService.AddTestDevice(TEST_NOKIA_ONE_PLUS_DEVICE_ID);
        advertService.AddTestDevice(TEST_MY_PIXEL_6_DEVICE_ID);

        game.Services.AddService<IAdvertService>(advertService);

        // One instance serves both as the registered consent service and as the advert manager's
        // consent dependency.
        PrivacyConsentService privacyConsentService = new PrivacyConsentService(_activity);

        game.Services.AddService<IGdprConsentService>(privacyConsentService);

        IEventAggregator eventAggregator = game.Services.GetService<IEventAggregator>();
        IIapService iapService = null;

        // Same installer check as the rating service: Amazon installs get no purchase service and
        // the variable stays null, while Google Play and unknown installers both get an IapService
        // over the same product list, and only the unknown case is reported to analytics with the
        // installer name.
        string installer = _context.PackageManager!.GetInstallerPackageName(_context.PackageName);

        if (!(installer?.StartsWith("com.amazon") == true))
        {
            if ("com.android.vending".Equals(installer))
            {
                // Google Play is the install/update source of the App.
                iapService = new IapService(Yaht3dInAppProducts.Products, eventAggregator);
            }
            else
            {
                // Unknown app store is the install/update source of the App.
                AnalyticsHelper.TrackUnknownAppStore(installer);
                iapService = new IapService(Yaht3dInAppProducts.Products, eventAggregator);
            }
        }

        game.Services.AddService(iapService);

        // Product id passed to the advert manager together with iapService, which is null for
        // Amazon installs.
        const string noAdsIapId = "yaht3d_remove_ads";
        AdvertManagerService advertManager = new AdvertManagerService(noAdsIapId,
            privacyConsentService,
            advertService,
            iapService,
            navigationService,
            eventAggregator,
            settingsService);

        game.Services.AddService<IAdvertManagerService>(advertManager);
    }
}
