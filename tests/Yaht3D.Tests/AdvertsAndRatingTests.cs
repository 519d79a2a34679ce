using Android.App;
using Prism.Events;
using Xunit;
using Yaht3D.Android.Platform;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Tests
{
    // The advert manager as the game joins it, on the Google Mobile Ads stand-in.
    [Collection(nameof(GameFixture))]
    public class AdvertTests(GameFixture fixture)
    {
        [Fact]
        public void TheBannerTakesItsHeightAndNewGamesShowAnInterstitialFromTheThirdRequest()
        {
            var adverts = fixture.Game.Services.GetService<IAdvertManagerService>();
            new SettingsService().InterstitialRequestCount = 0;
            Assert.DoesNotContain("interstitial", GameFixture.ConsoleOutputOf(() =>
            {
                adverts.ShowOfflineGameInterstitialAd();
                adverts.ShowOfflineChallengeInterstitialAd();
            }));

            var output = GameFixture.ConsoleOutputOf(adverts.ShowOfflineGameInterstitialAd);
            Assert.Single(output.Split('\n'), line => line.Contains("interstitial"));
            Assert.Equal(50, adverts.GetBannerAdHeightInPixels());
        }
    }

    // The counters live in the Preferences stand-in, a static: run beside nothing else.
    [Collection(nameof(PlatformServicesTests))]
    public class AdvertsAndRatingTests
    {
        private readonly SettingsService _settings = new SettingsService();

        private sealed class RecordingNavigation : INavigationService
        {
            public readonly List<Yaht3DGameScreen> Added = new();
            public void AddScreen(Yaht3DGameScreen screen) => Added.Add(screen);
            public void ExitScreen(Yaht3DGameScreen screen) { }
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
