/*
 * Draws controls, laid out in virtual units, into the scaled render target: every rectangle and
 * position is multiplied by ResolutionHelper.ScalingFactor, texture regions are swapped for the
 * current scale's atlas and fonts for the current scale's size. Draws inside a batch the caller
 * began.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Particles;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens;

namespace Yaht3D.SharedGame.UI.Core
{
    /// <summary>
    /// No scale is passed to the sprite batch here. Each method converts its virtual rectangle or
    /// position itself through ResolutionHelper, so callers always pass layout units.
    /// </summary>
    public class GuiRenderer : IGuiRenderer
    {
        private readonly SpriteBatch _spriteBatch;
        private readonly IResolutionAwareFonts _resolutionAwareFonts;
        private readonly ITextureRegionService _textureRegionService;
        /// <summary>
        /// Created once, on the first FillRectangle, as a single white pixel. Tinting it with the
        /// draw colour lets this one texture fill rectangles of any colour.
        /// </summary>
        private Texture2D _whiteTexture;

        public GuiRenderer(SpriteBatch spriteBatch, IResolutionAwareFonts resolutionAwareFonts, ITextureRegionService textureRegionService)
        {
            _spriteBatch = spriteBatch;
            _resolutionAwareFonts = resolutionAwareFonts;
            _textureRegionService = textureRegionService;
        }

        public void FillRectangle(Rectangle rectangle, Color color)
        {
            // The texture is built from the batch's graphics device. That is why it is made here
            // rather than in the constructor.
            if (_whiteTexture == null)
            {
                _whiteTexture = new Texture2D(_spriteBatch.GraphicsDevice, 1, 1);
                _whiteTexture.SetData(new[] { Color.White });
            }

            // Scaling happens only in this method. DrawRectangle therefore hands over unscaled
            // rectangles, and each one is scaled exactly once.
            _spriteBatch.Draw(_whiteTexture, ResolutionHelper.GetScaledRectangle(rectangle), color);
        }

        /// <summary>
        /// The border is four strips inside the rectangle. The top and bottom strips span the full
        /// width, and the side strips fit between them so corners are not drawn twice. For 100×40
        /// at thickness 2: strips are 100×2 at Y and at Bottom−2, and the two sides are 2×36
        /// starting at Y+2.
        /// </summary>
        public void DrawRectangle(Rectangle rectangle, Color color, int thickness)
        {
            FillRectangle(new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, thickness), color);
            FillRectangle(new Rectangle(rectangle.X, rectangle.Bottom - thickness, rectangle.Width, thickness), color);
            FillRectangle(new Rectangle(rectangle.X, rectangle.Y + thickness, thickness, rectangle.Height - 2 * thickness), color);
            FillRectangle(new Rectangle(rectangle.Right - thickness, rectangle.Y + thickness, thickness, rectangle.Height - 2 * thickness), color);
        }

        public void DrawTexture(TextureRegion2D textureRegion, Rectangle rectangle, Color color)
        {
            // The null check comes before the atlas lookup, so a control without a region draws
            // nothing instead of asking for a scaled copy of nothing.
            if (textureRegion != null)
                _spriteBatch.Draw(_textureRegionService.GetTextureRegionForCurrentScaling(textureRegion),
                    ResolutionHelper.GetScaledRectangle(rectangle), color);
        }

        public void DrawText(BitmapFont font, string text, Vector2 position, Color color, Rectangle? clippingRectangle = null)
        {
            // DrawString gets no scale. Glyph size comes from the font picked for the current
            // scaling, while the position and any clipping rectangle are multiplied so both stay
            // in render-target pixels.
            _spriteBatch.DrawString(_resolutionAwareFonts.GetFontForCurrentScaling(font), text,
                position * ResolutionHelper.ScalingFactor, color,
                clippingRectangle.HasValue ? ResolutionHelper.GetScaledRectangle(clippingRectangle.Value) : null);
        }

        public void DrawParticleEffect(ParticleEffect particleEffect)
        {
            // The effect receives only the scaling factor; no rectangle is converted for it.
            _spriteBatch.Draw(particleEffect, ResolutionHelper.ScalingFactor);
        }
    }
}
