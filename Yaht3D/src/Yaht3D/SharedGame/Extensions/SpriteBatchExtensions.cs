/*
 * Null-tolerant drawing helpers. SafeDraw skips a null texture, and SafeDrawStringAligned skips
 * null or empty text or a null font; otherwise it places the text inside a rectangle by horizontal
 * and vertical alignment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Extensions;

public static class SpriteBatchExtensions
{
    public static void SafeDraw(this SpriteBatch spriteBatch, Texture2D? texture, Rectangle destinationRectangle,
                                Rectangle? sourceRectangle, Color color)
    {
        if (texture != null)
        {
            spriteBatch.Draw(texture, destinationRectangle, sourceRectangle, color);
        }
    }

    public static void SafeDrawStringAligned(this SpriteBatch spriteBatch, SpriteFont? font, string? text, Rectangle bounds,
                                             HorizontalAlignment horizontalTextAlignment, VerticalAlignment verticalTextAlignment, Color color)
    {
        if (String.IsNullOrEmpty(text) || font == null) return;

        var textSize = font.MeasureString(text);
        // Text is drawn at the centre of the bounds with its origin offset. Half the text size
        // centres it, and Left/Right or Top/Bottom shift the origin by half the bounds minus half
        // the text. With bounds 200 wide and text 50 wide, the centred offset is 25; Left adds 75
        // to give 100, so the text starts at the left edge.
        Vector2 position = new Vector2(bounds.Center.X, bounds.Center.Y);
        var offset = textSize * 0.5f;

        if (horizontalTextAlignment == HorizontalAlignment.Left)
            offset.X += (bounds.Width / 2f) - (textSize.X / 2f);
        if (horizontalTextAlignment == HorizontalAlignment.Right)
            offset.X -= (bounds.Width / 2f) - (textSize.X / 2f);
        if (verticalTextAlignment == VerticalAlignment.Top)
            offset.Y += (bounds.Height / 2f) - (textSize.Y / 2f);
        if (verticalTextAlignment == VerticalAlignment.Bottom)
            offset.Y -= (bounds.Height / 2f) - (textSize.Y / 2f);

        spriteBatch.DrawString(font, text, position, color, 0, offset, 1.0f, SpriteEffects.None, 0f);
    }
}
