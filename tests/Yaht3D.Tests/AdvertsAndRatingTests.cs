using Android.App;
using Prism.Events;
using Xunit;
using Yaht3D.Android.Platform;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Tests
{
    // The counters live in the Preferences stand-in, a static: run beside nothing else.
    [Collection(nameof(PlatformServicesTests))]
    public class AdvertsAndRatingTests
    {
        private readonly SettingsService _settings = new SettingsService();

        private sealed class RecordingAdvertService : IAdvertService
        {
            public readonly List<(int Request, string Key)> Shown = new();
            public int Request;
            public void ShowInterstitialAd(string key) => Shown.Add((Request, key));
            public void Initialise() { }
            public void DisableAds() { }
            public int GetBannerAdHeightInPixels() => 0;
            public int GetBannerAdWidthInPixels() => 0;
            public void ShowBanner() { }
            public void HideBanner() { }
        }

        private sealed class RecordingNavigation : INavigationService
        {
            public readonly List<Yaht3DGameScreen> Added = new();
            public void AddScreen(Yaht3DGameScreen screen) => Added.Add(screen);
            public void ExitScreen(Yaht3DGameScreen screen) { }
        }

        [Fact]
        public void NewGamesShowAnInterstitialFromTheThirdRequestAndTheVideoOneOnTheFifth()
        {
            _settings.InterstitialRequestCount = 0;
            var adverts = new RecordingAdvertService();
            var manager = new AdvertManagerService(Yaht3dInAppProducts.RemoveAds, null, adverts, null, null, new EventAggregator(), _settings);

            for (adverts.Request = 1; adverts.Request <= 5; adverts.Request++)
                manager.ShowOfflineGameInterstitialAd();

            Assert.Equal(new[] { (3, "offlineGameInterstitial"), (4, "offlineGameInterstitial"), (5, "offlineGameVideoInterstitial") }, adverts.Shown);
            Assert.Equal(5, new SettingsService().InterstitialRequestCount);
        }

        [Fact]
        public void TheRatePromptAppearsOnTheFifthLaunchAndNotOnceTheAppIsRated()
        {
            _settings.LaunchCount = 3;
            _settings.HasUserRatedApp = false;
            var navigation = new RecordingNavigation();
            var rateMyApp = new RateMyAppService(new Activity(), _settings, navigation);

            rateMyApp.ShowPrompt();
            Assert.Empty(navigation.Added);
            rateMyApp.ShowPrompt();
            Assert.IsType<RateMyAppPopup>(Assert.Single(navigation.Added));

            rateMyApp.RateAppInStore();
            _settings.LaunchCount = 4;
            rateMyApp.ShowPrompt();
            Assert.Single(navigation.Added);
        }
    }
}
