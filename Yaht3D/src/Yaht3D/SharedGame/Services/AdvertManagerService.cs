/*
 * Decides whether adverts run, based on whether the remove-ads product has been bought, and passes
 * banner and interstitial requests through to the advert service. Initialise and Reset both go
 * through SetUpAdverts, which refreshes purchase states and then either disables ads or gets GDPR
 * consent and initialises the advert service. Purchase and restore events from the event
 * aggregator can disable ads at any later point, and each path that changes ad state publishes
 * AdvertsVisibilityChangedEvent. Interstitial frequency is paced by one request counter held in
 * the settings service and shared by both interstitial methods.
 */
#nullable enable

using System.Threading.Tasks;
using Prism.Events;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Services
{
    public class AdvertManagerService : IAdvertManagerService
    {
        /// <summary>
        /// Product id that OnItemPurchased compares incoming purchase events against.
        /// </summary>
        private readonly string _removeAdsProductId;
        private readonly IGdprConsentService _gdprConsentService;
        private readonly IAdvertService _advertService;
        private readonly IIapService _iapService;
        private readonly INavigationService _navigationService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISettingsService _settingsService;

        public AdvertManagerService(string removeAdsProductId, IGdprConsentService gdprConsentService,
            IAdvertService advertService,
            IIapService iapService, INavigationService navigationService, IEventAggregator eventAggregator,
            ISettingsService settingsService)
        {
            _removeAdsProductId = removeAdsProductId;
            _iapService = iapService;
            _gdprConsentService = gdprConsentService;
            _advertService = advertService;
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;
            _settingsService = settingsService;

            // Subscribing in the constructor lets a purchase or restore arriving at any time after
            // construction switch ads off, not only during SetUpAdverts.
            _eventAggregator.GetEvent<ItemPurchasedEvent>().Subscribe(OnItemPurchased);
            _eventAggregator.GetEvent<PurchasesRestoredEvent>().Subscribe(OnPurchasesRestored);
        }

        /// <summary>
        /// The int payload is ignored. If the restored purchases include the remove-ads item, ads
        /// are disabled and visibility subscribers are notified.
        /// </summary>
        private void OnPurchasesRestored(int dummy)
        {
            if (_iapService.WasItemPurchased("yaht3d_remove_ads"))
            {
                _advertService.DisableAds();
                _eventAggregator.GetEvent<AdvertsVisibilityChangedEvent>().Publish(0);
            }
        }

        public async Task Initialise()
        {
            await SetUpAdverts(false);
        }

        public async Task Reset()
        {
            await SetUpAdverts(true);
        }

        /// <summary>
        /// Initialise passes false and Reset passes true. Purchase states are refreshed before the
        /// check so that WasItemPurchased reads current states. Consent is requested and the advert
        /// service initialised only when the item has not been bought.
        /// </summary>
        private async Task SetUpAdverts(bool forceDisplayConsentForm)
        {
            // Any exception from the refresh, consent or advert calls is caught and discarded, so
            // Initialise and Reset complete normally. In that case the remaining steps are skipped
            // and no visibility event is published.
            try
            {
                await _iapService.RefreshPurchaseStatesAsync();
                if (_iapService.WasItemPurchased("yaht3d_remove_ads"))
                {
                    _advertService.DisableAds();
                }
                else
                {
                    // Reset takes the ChangeConsent path. Initialise awaits GetConsent, so the
                    // advert service is initialised only after that await completes.
                    if (forceDisplayConsentForm)
                    {
                        _gdprConsentService.ChangeConsent();
                    }
                    else
                    {
                        await _gdprConsentService.GetConsent();
                    }

                    _advertService.Initialise();
                }

                // This is published in both branches, so subscribers hear the outcome whether ads
                // were disabled or initialised.
                _eventAggregator.GetEvent<AdvertsVisibilityChangedEvent>().Publish(0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only a purchase of the configured product id changes anything. string.Equals here is
        /// ordinal and case-sensitive, so all other purchases are ignored.
        /// </summary>
        private void OnItemPurchased(string productId)
        {
            if (string.Equals(productId, _removeAdsProductId))
            {
                _advertService.DisableAds();
                _eventAggregator.GetEvent<AdvertsVisibilityChangedEvent>().Publish(0);
            }
        }

        public int GetBannerAdHeightInPixels()
        {
            return _advertService.GetBannerAdHeightInPixels();
        }

        public int GetBannerAdWidthInPixels()
        {
            return _advertService.GetBannerAdWidthInPixels();
        }

        public void ShowBanner()
        {
            _advertService.ShowBanner();
        }

        public void HideBanner()
        {
            _advertService.HideBanner();
        }

        /// <summary>
        /// The counter is incremented before the check, so the first two requests show nothing.
        /// From the third request on, every count divisible by 5 uses the video placement and the
        /// others use the plain one: counts 3 and 4 are plain, 5 is video, 6 to 9 are plain, and 10
        /// is video.
        /// </summary>
        public void ShowOfflineGameInterstitialAd()
        {
            _settingsService.InterstitialRequestCount++;

            if (_settingsService.InterstitialRequestCount > 2)
            {
                if (_settingsService.InterstitialRequestCount % 5 == 0)
                {
                    _advertService.ShowInterstitialAd("offlineGameVideoInterstitial");
                }
                else
                {
                    _advertService.ShowInterstitialAd("offlineGameInterstitial");
                }
            }
        }

        /// <summary>
        /// This method shares InterstitialRequestCount with ShowOfflineGameInterstitialAd. Game and
        /// challenge requests therefore advance one common count and follow a single skip-two,
        /// video-every-fifth pattern.
        /// </summary>
        public void ShowOfflineChallengeInterstitialAd()
        {
            _settingsService.InterstitialRequestCount++;

            if (_settingsService.InterstitialRequestCount > 2)
            {
                if (_settingsService.InterstitialRequestCount % 5 == 0)
                {
                    _advertService.ShowInterstitialAd("offlineChallengeVideoInterstitial");
                }
                else
                {
                    _advertService.ShowInterstitialAd("offlineChallengeInterstitial");
                }
            }
        }
    }
}
