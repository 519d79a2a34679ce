/*
 * Loads the game's real content through the shared GameFixture and checks that the texture atlas
 * and the fonts resolve what the code asks for. Region names are pulled with a regex from the
 * game's source files, so a name typed in a screen but absent from the atlas fails here. Each
 * check runs inside fixture.Invoke. Both tests also check the x2 variant the services return for
 * the current scaling.
 */
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using MonoGame.Extended.TextureAtlases;
using Xunit;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens;

namespace Yaht3D.Tests
{
    [Collection(nameof(GameFixture))]
    public class UiContentTests(GameFixture fixture)
    {
        /// <summary>Every atlas region name the game's code spells out (SpriteNames.cs is referenced by nothing), and the two backgrounds.</summary>
        private static IEnumerable<string> RegionNamesInTheCode([CallerFilePath] string testFile = "")
        {
            // CallerFilePath gives the compile-time path of this test file, so the source folder
            // is found relative to it rather than to the folder the tests run from.
            var source = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(testFile), "../../Yaht3D/src/Yaht3D/SharedGame"));
            // The regex matches quoted strings that start with one of the five atlas folder
            // prefixes; stopping at '{' leaves out interpolated names, whose full value the text
            // does not hold.
            return Directory.EnumerateFiles(source, "*.cs", SearchOption.AllDirectories)
                .Where(file => Path.GetFileName(file) != "SpriteNames.cs")
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), "\"((?:Buttons|Icons|UI|Rules Mini Dice|Game Play Dice)/[^\"{]+)\""))
                .Select(match => match.Groups[1].Value)
                .Append("dirty_old_paper").Append("Landing Page Texture")
                .Distinct();
        }

        [Fact]
        public void TextureRegionServiceHandsOutEveryRegionTheScreensAskForAndTheX2RegionAtX2()
        {
            fixture.Invoke(() =>
            {
                var service = new TextureRegionService(fixture.Game.Content);
                service.Initialise("UiTextureAtlasData");

                var names = RegionNamesInTheCode().ToList();
                // Without this check, a harvest that found nothing would let Assert.All below pass
                // with no names checked.
                Assert.Contains("Buttons/9patch-main-button-FIXED", names);
                Assert.All(names, name => Assert.True(service.GetX1TextureRegion(name) != null, name));
                // The popup background must come back as a NinePatchRegion2D, not as a plain
                // region.
                Assert.IsType<NinePatchRegion2D>(service.GetX1TextureRegion("UI/9patch-background-popup-FIXED"));

                // The scaled-region check only means something at x2, so the test first asserts
                // that the fixture leaves the scaling factor there.
                Assert.Equal(GameScalingFactor.x2, ResolutionHelper.GameScalingFactor);
                var x1 = service.GetX1TextureRegion("Icons/settings");
                var x2 = service.GetTextureRegionForCurrentScaling(x1);
                // The x2 region keeps the x1 name and doubles both sides.
                Assert.Equal((x1.Name, x1.Width * 2, x1.Height * 2), (x2.Name, x2.Width, x2.Height));
                // The x2 region must come from a different texture than the x1 one.
                Assert.NotSame(x1.Texture, x2.Texture);
            });
        }

        [Fact]
        public void ResolutionAwareFontsLoadsTheFourFontsAndHandsOutTheScaledOne()
        {
            fixture.Invoke(() =>
            {
                var fonts = new ResolutionAwareFonts(fixture.Game.Content);
                // The font cache for the current scaling is built before any font is looked up
                // below.
                fonts.UpdateFontCacheForCurrentScaling();

                foreach (var (name, scaledName) in new[]
                         {
                             (StyleGuide.GameFont14, "Fonts/AlegreyaSansSC-32"), (StyleGuide.GameFont18, "Fonts/AlegreyaSansSC-40"),
                             (StyleGuide.GameFont20, "Fonts/AlegreyaSansSC-46"), (StyleGuide.GameFont30, "Fonts/AlegreyaSansSC-68")
                         })
                {
                    var font = fonts.LoadFont(name);
                    var scaled = fonts.GetFontForCurrentScaling(font);
                    Assert.Equal((name, scaledName), (font.Name, scaled.Name));
                    // Each scaled font must have a larger line height than its base font.
                    Assert.True(scaled.LineHeight > font.LineHeight);
                }
            });
        }
    }
}
