/*
 * Swaps a base bitmap font for the variant whose size suits the current 1x, 2x or 4x scale.
 * UpdateFontCacheForCurrentScaling must run after ResolutionHelper.UpdateResolution, and it clears
 * the cache whenever the scale changes. GetFontForCurrentScaling builds the scaled asset name from
 * the base font's Name. It then loads and caches that font once per scale and sets its
 * LetterSpacing from the per-font table.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended.BitmapFonts;
using Yaht3D.SharedGame.Resources;

namespace Yaht3D.SharedGame.ResolutionIndependence
{
    public class ResolutionAwareFonts : IResolutionAwareFonts
    {
        private readonly ContentManager _content;
        /// <summary>
        /// Holds the enum's default value until UpdateFontCacheForCurrentScaling copies the current
        /// factor in. The filename switch throws for any value other than x1, x2 or x4.
        /// </summary>
        private GameScalingFactor _cachedGameScalingFactor;

        /// <summary>
        /// Unscaled letter spacing for each base font name. Only these four names can pass through
        /// GetFontForCurrentScaling; any other name throws KeyNotFoundException there.
        /// </summary>
        private readonly Dictionary<string, float> _letterSpacingByFont = new Dictionary<string, float>
        {
            { StyleGuide.GameFont14, StyleGuide.GameFont14Spacing }, 
            { StyleGuide.GameFont18, StyleGuide.GameFont18Spacing }, 
            { StyleGuide.GameFont20, StyleGuide.GameFont20Spacing }, 
            { StyleGuide.GameFont30, StyleGuide.GameFont30Spacing }, 
        };

        private readonly Dictionary<string, BitmapFont> _cachedBitmapFontForCurrentScalingByName = new Dictionary<string, BitmapFont>();

        public ResolutionAwareFonts(ContentManager content)
        {
            _content = content;
        }

        public void UpdateFontCacheForCurrentScaling()
        {
            if (_cachedGameScalingFactor != ResolutionHelper.GameScalingFactor)
            {
                _cachedGameScalingFactor = ResolutionHelper.GameScalingFactor;
                _cachedBitmapFontForCurrentScalingByName.Clear();
            }
        }

        public BitmapFont LoadFont(string assetName)
        {
            // The caller gets the base font, whose Name later serves as the cache key. The scaled
            // variant is loaded too, so ContentManager already holds that asset when
            // GetFontForCurrentScaling asks for it.
            var baseFont = _content.Load<BitmapFont>(assetName);
            var scaledAssetName = GetFilenameForCurrentScalingFactor(assetName);
            _content.Load<BitmapFont>(scaledAssetName);
            return baseFont;
        }

        public BitmapFont GetFontForCurrentScaling(BitmapFont font)
        {
            if (!_cachedBitmapFontForCurrentScalingByName.TryGetValue(font.Name, out var scaledFont))
            {
                var loadFilename = GetFilenameForCurrentScalingFactor(font.Name);
                scaledFont = _content.Load<BitmapFont>(loadFilename);
                _cachedBitmapFontForCurrentScalingByName[font.Name] = scaledFont;
                // Spacing is scaled and rounded half up: 1.25 at 2x gives 2.5 + 0.5 = 3.0, which
                // is stored as 3. This is the instance ContentManager hands out, so every holder
                // of that asset sees this spacing.
                scaledFont.LetterSpacing = (int) (ResolutionHelper.GetScaledValue(_letterSpacingByFont[font.Name]) + 0.5f);
            }

            return scaledFont;
        }

        private string GetFilenameForCurrentScalingFactor(string fontAssetName)
        {
            switch (_cachedGameScalingFactor)
            {
                case GameScalingFactor.x1:
                    return GetX1Filename(fontAssetName);
                case GameScalingFactor.x2:
                    return GetX2Filename(fontAssetName);
                case GameScalingFactor.x4:
                    return GetX4Filename(fontAssetName);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string GetX1Filename(string fontName)
        {
            // Names must end in -<integer>. Without a dash, LastIndexOf gives -1, the whole name
            // is parsed and int.Parse throws. At 1x the number is parsed and written back
            // unchanged, so a suffix -014 becomes -14.
            var sizeSeparatorIndex = fontName.LastIndexOf('-');
            var fontSizeAsString = fontName.Substring(sizeSeparatorIndex + 1);
            var fontSize = int.Parse(fontSizeAsString);
            return fontName.Substring(0, sizeSeparatorIndex + 1) + fontSize;
        }

        private string GetX2Filename(string fontName)
        {
            var sizeSeparatorIndex = fontName.LastIndexOf('-');
            var fontSizeAsString = fontName.Substring(sizeSeparatorIndex + 1);
            // A name ending in -14 gives the same prefix ending in -28; GetX4Filename gives -56.
            var fontSize = int.Parse(fontSizeAsString) * 2;
            return fontName.Substring(0, sizeSeparatorIndex + 1) + fontSize;
        }

        private string GetX4Filename(string fontName)
        {
            var sizeSeparatorIndex = fontName.LastIndexOf('-');
            var fontSizeAsString = fontName.Substring(sizeSeparatorIndex + 1);
            var fontSize = int.Parse(fontSizeAsString) * 4;
            return fontName.Substring(0, sizeSeparatorIndex + 1) + fontSize;
        }

    }
}
