using Android.App;
using Microsoft.Xna.Framework;
using Prism.Events;
using Xunit;
using Yaht3D.Android.Platform;
using Yaht3D.SharedGame.ResolutionIndependence;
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
            // Resetting the stored request count makes the next request the first, whatever
            // earlier tests or runs left. The test then expects nothing from the first two
            // requests, one for a game and one for a challenge, and one interstitial from the
            // third.
            new SettingsService().InterstitialRequestCount = 0;
            Assert.DoesNotContain("interstitial", GameFixture.ConsoleOutputOf(() =>
            {
                adverts.ShowOfflineGameInterstitialAd();
                adverts.ShowOfflineChallengeInterstitialAd();
            }));

            var output = GameFixture.ConsoleOutputOf(adverts.ShowOfflineGameInterstitialAd);
            // Exactly one output line may mention an interstitial, so the third request shows one
            // advert and no more.
            Assert.Single(output.Split('\n'), line => line.Contains("interstitial"));
            Assert.Equal(50, adverts.GetBannerAdHeightInPixels());

            // BannerAdScreen measures the banner through the rectangle form of ToVirtual, whose corners are its points'.
            var rectangle = Resolution.ToVirtual(new Rectangle(30, 60, 300, 150));
            Assert.Equal(Resolution.ToVirtual(new Point(30, 60)), rectangle.Location);
            Assert.Equal(Resolution.ToVirtual(new Point(330, 210)), new Point(rectangle.Right, rectangle.Bottom));
        }
    }

    // The counters live in the Preferences stand-in, a static: run beside nothing else.
    [Collection(nameof(PlatformServicesTests))]
    public class AdvertsAndRatingTests
    {
        /// <summary>
        /// Each test gets its own SettingsService, but the values it reads and writes live in the
        /// shared preferences store.
        /// </summary>
        private readonly SettingsService _settings = new SettingsService();

        /// <summary>
        /// Records the screens the prompt asks to open instead of showing them, so the test can
        /// inspect which popups appear.
        /// </summary>
        private sealed class RecordingNavigation : INavigationService
        {
            public readonly List<Yaht3DGameScreen> Added = new();
            public void AddScreen(Yaht3DGameScreen screen) => Added.Add(screen);
            public void ExitScreen(Yaht3DGameScreen screen) { }
        }

        [Fact]
        public void TheRatePromptAppearsOnTheFifthLaunchAndNotOnceTheAppIsRated()
        {
            // With LaunchCount at 3 and no rating, the test expects the first ShowPrompt to add
            // nothing and the second to add a RateMyAppPopup, with nothing set between the two
            // calls.
            _settings.LaunchCount = 3;
            _settings.HasUserRatedApp = false;
            var navigation = new RecordingNavigation();
            var rateMyApp = new RateMyAppService(new Activity(), _settings, navigation);

            rateMyApp.ShowPrompt();
            Assert.Empty(navigation.Added);
            rateMyApp.ShowPrompt();
            Assert.IsType<RateMyAppPopup>(Assert.Single(navigation.Added));

            // After RateAppInStore, even with LaunchCount set to 4, a further ShowPrompt must
            // leave the earlier popup as the only screen added.
            rateMyApp.RateAppInStore();
            _settings.LaunchCount = 4;
            rateMyApp.ShowPrompt();
            Assert.Single(navigation.Added);
        }
    }
}
