/*
 * The contracts of the UI core: alignment enums, the context controls measure text with, the
 * renderer they draw through (virtual units; the renderer scales) and the pointer state they read.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Particles;
using MonoGame.Extended.TextureAtlases;

namespace Yaht3D.SharedGame.UI.Core
{
    public enum HorizontalAlignment { Left, Right, Centre, Stretch }

    public enum VerticalAlignment { Top, Bottom, Centre, Stretch }

    public interface IGuiContext
    {
        BitmapFont DefaultFont { get; }
    }

    public interface IGuiRenderer
    {
        void FillRectangle(Rectangle rectangle, Color color);
        void DrawRectangle(Rectangle rectangle, Color color, int thickness);
        /// <summary>Draws the region stretched over the rectangle (a nine-patch keeps its edges); a null region draws nothing.</summary>
        void DrawTexture(TextureRegion2D textureRegion, Rectangle rectangle, Color color);
        /// <summary>Draws text with its top-left corner at position.</summary>
        void DrawText(BitmapFont font, string text, Vector2 position, Color color, Rectangle? clippingRectangle = null);
        void DrawParticleEffect(ParticleEffect particleEffect);
    }

    public interface IUIStateTracker
    {
        /// <summary>The control the pointer went down on, until it is released.</summary>
        Control MouseDownOnControl { get; }
        /// <summary>The innermost control under the pointer.</summary>
        Control HoveredControl { get; }
    }
}
