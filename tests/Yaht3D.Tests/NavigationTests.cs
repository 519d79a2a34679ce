/*
 * Drives the real screen stack of the fixture's Game1 through the home screen's buttons and
 * popups. The tests cover the store popup and its failing purchase, the settings popup and its
 * privacy link, and the colours of the profile popup's tabs. PressOnHome checks that home is on
 * top and clicks a button found by its icon; RunFrames then lets the screen manager process the
 * change. Buttons are found by walking the control tree, and the home screen's private UIManager
 * is read by reflection. Each test closes what it opened, since PressOnHome asserts that home is
 * the top screen.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.Tests
{
    [Collection(nameof(GameFixture))]
    public class NavigationTests(GameFixture fixture)
    {
        /// <summary>
        /// Depth-first pre-order walk: a control first, then each child's whole subtree in turn.
        /// </summary>
        private static IEnumerable<Control> All(Control control) => control.Children.SelectMany(All).Prepend(control);

        /// <summary>The button whose icon is the given atlas region.</summary>
        private static ButtonControl FindButton(Control root, string icon)
        {
            // Single throws unless exactly one button under the root holds a control whose
            // background region has that name, so two buttons sharing an icon fail the lookup.
            return All(root).OfType<ButtonControl>().Single(button => All(button).Any(c => c.BackgroundRegion?.Name == icon));
        }

        /// <summary>
        /// Looked up from the game's components on each use, so it is always the manager Game1
        /// registered.
        /// </summary>
        private ScreenManager ScreenManager => fixture.Game.Components.OfType<ScreenManager>().Single();

        /// <summary>
        /// Kept across RunFrames calls so that game time only moves forward within a test.
        /// </summary>
        private GameTime _time = new GameTime();

        private void RunFrames()
        {
            // Twenty updates of 0.05 s each, so every call adds one second of game time.
            for (var i = 0; i < 20; i++)
            {
                _time = new GameTime(_time.TotalGameTime + TimeSpan.FromSeconds(0.05), TimeSpan.FromSeconds(0.05));
                ScreenManager.Update(_time);
            }
        }

        /// <summary>Presses the home screen's round button with the given icon.</summary>
        private Yaht3DGameScreen PressOnHome(string icon)
        {
            RunFrames();
            var home = (Yaht3DGameScreen)ScreenManager.TopScreen();
            Assert.Equal("HomeScreen", home.ScreenName);
            // UIManager is a non-public instance property, so it is read by reflection.
            var homeUi = (UIManager)typeof(Yaht3DGameScreen).GetProperty("UIManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(home);
            FindButton(homeUi.RootLayoutPanel, icon).Click();
            return home;
        }

        [Fact]
        public void TheStoreOffersRemoveAdsAtAPriceAndBuyingItShowsTheBillingErrorAndBuysNothing()
        {
            fixture.Invoke(() =>
            {
                var home = PressOnHome("Icons/store");
                RunFrames();
                var store = Assert.IsType<StorePopup>(ScreenManager.TopScreen());
                // The price button is found by its text content and must be visible.
                var price = All(store.Popup).OfType<ButtonControl>().Single(b => "$0.99".Equals(b.Content));
                Assert.True(price.IsVisible);

                price.Click();
                RunFrames();
                var error = Assert.IsType<ErrorPopup>(ScreenManager.TopScreen());
                Assert.Equal("BILLING SEEMS TO BE UNAVAILABLE, PLEASE TRY AGAIN LATER.", error.Text);
                // The failed purchase must leave RemoveAds unbought.
                Assert.False(fixture.Game.Services.GetService<IIapService>().WasItemPurchased(Yaht3dInAppProducts.RemoveAds));

                FindButton(error.Popup, "Icons/close").Click();
                RunFrames();
                FindButton(store.Popup, "Icons/close").Click();
                RunFrames();
                Assert.Same(home, ScreenManager.TopScreen());
                // Ads stay on after the failed purchase: the banner still reports 50 pixels.
                Assert.Equal(50, fixture.Game.Services.GetService<IAdvertManagerService>().GetBannerAdHeightInPixels());
            });
        }

        [Fact]
        public void TheSettingsPopupOpensOverTheHomeScreenItsPrivacySettingsShowTheConsentFormAndClosingItLeavesHomeOnTop()
        {
            fixture.Invoke(() =>
            {
                var home = PressOnHome("Icons/settings");
                RunFrames();
                var settings = Assert.IsType<SettingsPopup>(ScreenManager.TopScreen());
                // Under the popup, home keeps ScreenState.Active while IsActive is false; IsActive
                // returns to true once the popup is gone.
                Assert.Equal(ScreenState.Active, settings.ScreenState);
                Assert.Equal(ScreenState.Active, home.ScreenState);
                Assert.False(home.IsActive);

                var privacySettings = All(settings.Popup).OfType<HyperlinkButton>().Single(b => All(b).OfType<Label>().Any(l => "PRIVACY SETTINGS".Equals(l.Content)));
                // The privacy link's click writes to standard output, and ConsoleOutputOf captures
                // it so the text can be checked for the consent form.
                Assert.Contains("consent form", GameFixture.ConsoleOutputOf(privacySettings.Click));

                FindButton(settings.Popup, "Icons/close").Click();
                RunFrames();
                Assert.DoesNotContain(settings, ScreenManager.GetScreens());
                Assert.Same(home, ScreenManager.TopScreen());
                Assert.True(home.IsActive);
            });
        }

        [Fact]
        public void TheProfilePopupTintsTheUnselectedTabsIconWithItsOwnColour()
        {
            fixture.Invoke(() =>
            {
                // Opened directly through the navigation service, not from a home-screen button.
                var profile = new ProfileScreen();
                fixture.Game.Services.GetService<INavigationService>().AddScreen(profile);
                RunFrames();
                // Exactly one tab is unselected. Its icon is the control whose background region
                // is the tab's Icon.
                var stats = All(profile.Popup).OfType<TabButton>().Single(tab => !tab.IsSelected);
                var icon = All(stats).Single(c => c.BackgroundRegion == stats.Icon);
                Assert.Equal(stats.UnSelectedIconColor, icon.BackgroundColor);
                // The icon tint must be the tab's own unselected icon colour, not its unselected
                // background colour.
                Assert.NotEqual(stats.UnSelectedBackgroundColor, icon.BackgroundColor);

                // Closed again and given a second of frames, so the next test finds home on top.
                fixture.Game.Services.GetService<INavigationService>().ExitScreen(profile);
                RunFrames();
            });
        }
    }
}
