/*
 * Writes five lines of resolution diagnostics in the top-left corner: the aspect class, the
 * back-buffer size from Resolution, the virtual size, the scale class and the scaled virtual size.
 * Font must be set before Draw. Draw must run between the caller's SpriteBatch Begin and End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Yaht3D.SharedGame.ResolutionIndependence
{
    public class ResolutionDebugDrawer
    {
        public SpriteFont Font { get; set; }

        public void Draw(SpriteBatch spriteBatch)
        {
            var aspectRatioText = $"Game Aspect Ratio: {ResolutionHelper.GameAspectRatio}";
            var actualResolutionText = $"Actual Resolution: {Resolution.BackBufferWidth}x{Resolution.BackBufferHeight}";
            var virtualResolutionText = $"Virtual Resolution: {ResolutionHelper.VirtualResolution.X}x{ResolutionHelper.VirtualResolution.Y}";
            var scalingFactorText = $"Scaling Factor: {ResolutionHelper.GameScalingFactor}";
            var scaledVirtualResolutionText = $"Scaled Virtual Resolution: {ResolutionHelper.ScaledVirtualResolution.X}x{ResolutionHelper.ScaledVirtualResolution.Y}";
            // Lines start at (20, 24) and step down 14 pixels each, so the fifth line sits at y =
            // 80. The text is opaque black.
            var lineSpacing = new Vector2(0, 14);
            var textPosition = new Vector2(20, 24);
            var textColor = new Color(Color.Black, 255);

            spriteBatch.DrawString(Font, aspectRatioText, textPosition, textColor);
            textPosition += lineSpacing;
            spriteBatch.DrawString(Font, actualResolutionText, textPosition, textColor);
            textPosition += lineSpacing;
            spriteBatch.DrawString(Font, virtualResolutionText, textPosition, textColor);
            textPosition += lineSpacing;
            spriteBatch.DrawString(Font, scalingFactorText, textPosition, textColor);
            textPosition += lineSpacing;
            spriteBatch.DrawString(Font, scaledVirtualResolutionText, textPosition, textColor);
        }
    }
}
