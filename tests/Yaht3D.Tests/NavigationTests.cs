using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.Tests
{
    [Collection(nameof(GameFixture))]
    public class NavigationTests(GameFixture fixture)
    {
        /// <summary>The button whose icon is the given atlas region.</summary>
        private static IEnumerable<Control> All(Control control) => control.Children.SelectMany(All).Prepend(control);

        private static ButtonControl FindButton(Control root, string icon)
        {
            return All(root).OfType<ButtonControl>().Single(button => All(button).Any(c => c.BackgroundRegion?.Name == icon));
        }

        [Fact]
        public void TheSettingsPopupOpensOverTheHomeScreenItsPrivacySettingsShowTheConsentFormAndClosingItLeavesHomeOnTop()
        {
            fixture.Invoke(() =>
            {
                var screenManager = fixture.Game.Components.OfType<ScreenManager>().Single();
                var time = new GameTime();
                void RunFrames()
                {
                    for (var i = 0; i < 20; i++)
                    {
                        time = new GameTime(time.TotalGameTime + TimeSpan.FromSeconds(0.05), TimeSpan.FromSeconds(0.05));
                        screenManager.Update(time);
                    }
                }

                RunFrames();
                var home = (Yaht3DGameScreen)screenManager.TopScreen();
                Assert.Equal("HomeScreen", home.ScreenName);
                var homeUi = (UIManager)typeof(Yaht3DGameScreen).GetProperty("UIManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(home);

                FindButton(homeUi.RootLayoutPanel, "Icons/settings").Click();
                RunFrames();
                var settings = Assert.IsType<SettingsPopup>(screenManager.TopScreen());
                Assert.Equal(ScreenState.Active, settings.ScreenState);
                Assert.Equal(ScreenState.Active, home.ScreenState);
                Assert.False(home.IsActive);

                var output = new StringWriter();
                var console = Console.Out;
                Console.SetOut(output);
                try
                {
                    All(settings.Popup).OfType<HyperlinkButton>().Single(b => All(b).OfType<Label>().Any(l => "PRIVACY SETTINGS".Equals(l.Content))).Click();
                }
                finally
                {
                    Console.SetOut(console);
                }

                Assert.Contains("consent form", output.ToString());

                FindButton(settings.Popup, "Icons/close").Click();
                RunFrames();
                Assert.DoesNotContain(settings, screenManager.GetScreens());
                Assert.Same(home, screenManager.TopScreen());
                Assert.True(home.IsActive);
            });
        }
    }
}
