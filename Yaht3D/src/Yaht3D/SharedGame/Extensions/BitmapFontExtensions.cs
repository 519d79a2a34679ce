/*
 * Measures text with MonoGame.Extended bitmap fonts. It measures with the font variant that
 * ResolutionAwareFonts picks for the current scaling, then divides the result by the scaling
 * factor so sizes come back in unscaled units. ResolutionAwareFonts must be assigned before either
 * method is called.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.BitmapFonts;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Extensions;

public static class BitmapFontExtensions
{
    public static IResolutionAwareFonts ResolutionAwareFonts { get; set; }

    public static Size2 MeasureStringAccountForScaling(this BitmapFont bitmapFont, string text)
    {
        // Null or empty text skips the font lookup and yields Size2.Empty.
        if (string.IsNullOrEmpty(text))
            return Size2.Empty;

        var rectangle = bitmapFont.GetStringRectangleAccountForScaling(text, Point2.Zero);
        return new Size2(rectangle.Width, rectangle.Height);
    }

    public static RectangleF GetStringRectangleAccountForScaling(this BitmapFont bitmapFont, string text, Point2 position)
    {
        var font = ResolutionAwareFonts.GetFontForCurrentScaling(bitmapFont);

        var glyphs = font.GetGlyphs(text, position);
        // Starts with zero width and one line of height. Each glyph with a region widens the box
        // to its right edge, and each newline adds another line height.
        var rectangle = new RectangleF(position.X, position.Y, 0, font.LineHeight);

        foreach (var glyph in glyphs)
        {
            if (glyph.FontRegion != null)
            {
                float right = glyph.Position.X + glyph.FontRegion.Width;
                if (right > rectangle.Right)
                    rectangle.Width = (int)(right - rectangle.Left);
            }

            if (glyph.Character == '\n')
                rectangle.Height += font.LineHeight;
        }

        // GetScaledValue(1F) gives the scale factor itself. With a factor of 2, a measured 200x40
        // box is returned as 100x20.
        float scalingFactor = ResolutionHelper.GetScaledValue(1F);
        return new RectangleF(rectangle.X / scalingFactor, rectangle.Y / scalingFactor, rectangle.Width / scalingFactor,
                              rectangle.Height / scalingFactor);
    }
}
