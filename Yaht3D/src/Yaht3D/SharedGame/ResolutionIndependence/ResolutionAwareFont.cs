/*
 * Picks one SpriteFont asset per scaling factor from folders named x1, x2 and x4. It loads each
 * font lazily through the ContentManager and caches it, so switching back to a factor reuses the
 * loaded font. The constructor and Update both set the factor and then choose the matching font,
 * which Font exposes. Loads for x2 and x4 fall back to the x1 asset on any exception.
 * MeasureString always measures with the x1 font, so text sizes stay in unscaled units whatever
 * the current factor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.IO;

namespace Yaht3D.SharedGame.ResolutionIndependence
{
    public class ResolutionAwareFont
    {
        private readonly ContentManager _content;
        private readonly string _assetName;
        private SpriteFont _x1Font;
        private SpriteFont _x2Font;
        private SpriteFont _x4Font;

        public SpriteFont Font { get; private set; }
        public GameScalingFactor ScaleMultiplier { get; private set; }

        public ResolutionAwareFont(ContentManager content, string assetName, GameScalingFactor scaleMultiplier)
        {
            _content = content;
            _assetName = assetName;
            ScaleMultiplier = scaleMultiplier;
            LoadFontForCurrentScale();
        }

        public void Update(GameScalingFactor scaleMultiplier)
        {
            ScaleMultiplier = scaleMultiplier;
            LoadFontForCurrentScale();
        }

        /// <summary>
        /// Measures with the x1 font even when Font holds a larger one, loading it here on first
        /// use if no x1 selection has happened yet.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            if (_x1Font is null)
            {
                _x1Font = _content.Load<SpriteFont>(getX1Filename(_assetName));
            }
            return _x1Font.MeasureString(text);
        }
        private void LoadFontForCurrentScale()
        {
            // A factor value outside x1, x2 and x4 matches no case, so Font keeps its previous
            // value, which is null right after construction.
            switch (ScaleMultiplier)
            {
                case GameScalingFactor.x1:
                    if (_x1Font is null)
                    {
                        _x1Font = _content.Load<SpriteFont>(getX1Filename(_assetName));
                    }
                    Font = _x1Font;
                    break;
                case GameScalingFactor.x2:
                    if (_x2Font is null)
                    {
                        try
                        {
                            _x2Font = _content.Load<SpriteFont>(getX2Filename(_assetName));
                        }
                        catch (Exception)
                        {
                            // The x1 font is cached in the x2 field, so later calls with x2 reuse
                            // it without retrying the x2 asset; an exception from this fallback
                            // load leaves the method.
                            _x2Font = _content.Load<SpriteFont>(getX1Filename(_assetName));
                        }
                    }
                    Font = _x2Font;
                    break;
                case GameScalingFactor.x4:
                    if (_x4Font is null)
                    {
                        try
                        {
                            _x4Font = _content.Load<SpriteFont>(getX4Filename(_assetName));
                        }
                        catch (Exception)
                        {
                            _x4Font = _content.Load<SpriteFont>(getX1Filename(_assetName));
                        }
                    }
                    Font = _x4Font;
                    break;
            }
        }

        private string getX1Filename(string assetName)
        {
            return Path.Combine("x1", assetName);
        }

        private string getX2Filename(string assetName)
        {
            return Path.Combine("x2", assetName);
        }

        private string getX4Filename(string assetName)
        {
            return Path.Combine("x4", assetName);
        }
    }
}
