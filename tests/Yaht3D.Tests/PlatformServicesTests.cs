/*
 * Checks the Android platform services against Android objects the tests build directly: advert
 * start-up and the banner, the remove-ads purchase path, the feedback mail intent and the rate-app
 * intent. Each test instance builds an activity, a banner view, an event aggregator, the in-app
 * purchase service and an advert manager over them. The two billing tests differ only in whether
 * CrossInAppBilling.Current is replaced with PaidBilling, which reports remove-ads as bought. The
 * feedback and rating tests read the intents the activity records in StartedIntents.
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Views;
using Plugin.DeviceInfo;
using Plugin.InAppBilling;
using Prism.Events;
using Xunit;
using Yaht3D.Android.Platform;
using Yaht3D.Android.Platform.Adverts;
using Yaht3D.Droid.Platform;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Tests
{
    // The billing plug-in is a static: these tests replace it, so nothing else runs beside them.
    [CollectionDefinition(nameof(PlatformServicesTests), DisableParallelization = true)]
    public class PlatformServicesCollection
    {
    }

    [Collection(nameof(PlatformServicesTests))]
    public class PlatformServicesTests
    {
        private readonly Activity _activity = new Activity();
        private readonly AdView _adView;
        private readonly EventAggregator _events = new EventAggregator();
        private readonly IapService _iapService;
        private readonly AdvertManagerService _adverts;

        /// <summary>
        /// The advert manager is built over the same IapService and event aggregator as the tests,
        /// so purchases the service sees and events the manager raises both reach the test.
        /// </summary>
        public PlatformServicesTests()
        {
            _adView = new AdView(_activity);
            _iapService = new IapService(Yaht3dInAppProducts.Products, _events);
            _adverts = new AdvertManagerService(Yaht3dInAppProducts.RemoveAds, new PrivacyConsentService(_activity),
                new AdvertService(_activity, _adView, "app", string.Empty), _iapService, null, _events, new SettingsService());
        }

        /// <summary>
        /// Billing that connects and reports one purchased, acknowledged remove-ads item; every
        /// other product or purchase call throws NotSupportedException.
        /// </summary>
        private sealed class PaidBilling : IInAppBilling
        {
            public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);
            public Task DisconnectAsync() => Task.CompletedTask;
            public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) => throw new NotSupportedException();
            public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null) => throw new NotSupportedException();
            public Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier) => throw new NotSupportedException();

            public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
                Task.FromResult<IEnumerable<InAppBillingPurchase>>(new[]
                {
                    new InAppBillingPurchase { ProductId = Yaht3dInAppProducts.RemoveAds, TransactionIdentifier = "t1", State = PurchaseState.Purchased, IsAcknowledged = true }
                });
        }

        [Fact]
        public async Task WithTheBillingStandInAdsAreInitialisedAndTheRemoveAdsPurchaseFails()
        {
            // Counts AdvertsVisibilityChangedEvent publications; Initialise followed by ShowBanner
            // must publish exactly one.
            var visibilityChanges = 0;
            _events.GetEvent<AdvertsVisibilityChangedEvent>().Subscribe(_ => visibilityChanges++);

            await _adverts.Initialise();
            _adverts.ShowBanner();

            Assert.Equal(1, visibilityChanges);
            Assert.Equal(ViewStates.Visible, _adView.Visibility);
            Assert.Equal(50, _adverts.GetBannerAdHeightInPixels());

            // With the default billing in place, buying remove-ads throws with BillingUnavailable,
            // and nothing is recorded as bought.
            var failure = await Assert.ThrowsAsync<InAppBillingPurchaseException>(() => _iapService.PurchaseItem(Yaht3dInAppProducts.RemoveAds));
            Assert.Equal(PurchaseError.BillingUnavailable, failure.PurchaseError);
            Assert.False(_iapService.WasItemPurchased(Yaht3dInAppProducts.RemoveAds));
        }

        [Fact]
        public async Task WhenRemoveAdsWasBoughtInitialiseDisablesAds()
        {
            // Replaced only around Initialise and ShowBanner, and reset in finally, so a throwing
            // call still leaves the static cleared for other tests.
            CrossInAppBilling.Current = new PaidBilling();
            try
            {
                await _adverts.Initialise();
                _adverts.ShowBanner();
            }
            finally
            {
                CrossInAppBilling.Current = null;
            }

            // Initialise must have read the purchase, so ads are off: the banner view is Gone and
            // its height is 0.
            Assert.True(_iapService.WasItemPurchased(Yaht3dInAppProducts.RemoveAds));
            Assert.Equal(ViewStates.Gone, _adView.Visibility);
            Assert.Equal(0, _adverts.GetBannerAdHeightInPixels());
        }

        [Fact]
        public void SendFeedbackStartsAMailtoIntentCarryingThePlatformAndVersion()
        {
            new SendFeedbackService(_activity).SendFeedback();

            // Exactly one intent is started, a SENDTO whose data is a mailto URI.
            var intent = Assert.Single(_activity.StartedIntents);
            Assert.Equal(Intent.ActionSendto, intent.Action);
            // The URI is unescaped before matching, so subject and body are compared as plain
            // text.
            var mail = Uri.UnescapeDataString(intent.Data.ToString());
            var device = CrossDeviceInfo.Current;
            Assert.StartsWith("mailto:support@studio.example?subject=", mail);
            // The subject carries the device info's platform and app version. The body carries the
            // model and OS version, with CRLF between them.
            Assert.Contains($"Feedback - Yaht 3D ({device.Platform} v{device.AppVersion})&body=", mail);
            Assert.Contains($"Model: {device.Model}\r\nOS: {device.Version}", mail);
        }

        [Fact]
        public void RateAppInStoreMarksTheAppRatedAndOpensTheStorePage()
        {
            // Starts unrated so the call's effect on the flag shows.
            var settings = new SettingsService { HasUserRatedApp = false };

            new RateMyAppService(_activity, settings, null).RateAppInStore();

            Assert.True(settings.HasUserRatedApp);
            var intent = Assert.Single(_activity.StartedIntents);
            Assert.Equal(Intent.ActionView, intent.Action);
            // The store page is a market URI keyed by the activity's package name.
            Assert.Equal($"market://details?id={_activity.PackageName}", intent.Data.ToString());
        }
    }
}
