/*
 * Aspect ratio and scaling enums, and font loading for the current resolution scaling.
 */
using MonoGame.Extended.BitmapFonts;

namespace Yaht3D.SharedGame.ResolutionIndependence
{
    public enum GameAspectRatio
    {
        Portrait = 0,
        Landscape = 1,
        WideLandscape = 2,
    }

    public enum GameScalingFactor
    {
        /// <summary>
        /// Values are indexes, not multipliers: x4 is 2.
        /// </summary>
        x1 = 0,
        x2 = 1,
        x4 = 2,
    }

    public interface IResolutionAwareFonts
    {
        BitmapFont LoadFont(string assetName);
        /// <summary>
        /// Returns the variant of the given font that matches the current scaling.
        /// </summary>
        BitmapFont GetFontForCurrentScaling(BitmapFont font);
        void UpdateFontCacheForCurrentScaling();
    }
}
