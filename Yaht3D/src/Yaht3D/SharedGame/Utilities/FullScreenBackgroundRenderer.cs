/*
 * Draws a background texture over the whole back buffer and crops it around its centre, so it
 * fills the screen at the device's aspect ratio without stretching. It fits the virtual aspect
 * ratio to the back buffer and uses that size to pick a tier of x1, x2 or x4. It then takes that
 * tier's fixed safe area and extends it along one axis to match the device aspect. The result is
 * clamped to the texture size and drawn as a source rectangle onto the full screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens;

namespace Yaht3D.SharedGame.Utilities;

public class FullScreenBackgroundRenderer
{
    private readonly ContentManager _content;
    private readonly ITextureRegionService _textureRegionService;
    private readonly TextureRegion2D _texture;

    public FullScreenBackgroundRenderer(ContentManager content, ITextureRegionService textureRegionService,
        string assetName)
    {
        _content = content;
        _textureRegionService = textureRegionService;

        _texture = _textureRegionService.GetX1TextureRegion(assetName);
    }

    public void Draw(SpriteBatch spriteBatch)
    {
        var physicalSize = new Point(Resolution.BackBufferWidth, Resolution.BackBufferHeight);

        var deviceAspectRatio = (float)physicalSize.X / physicalSize.Y;
        var desiredSizeAspectRatio =
            (float)ResolutionHelper.VirtualResolution.X / ResolutionHelper.VirtualResolution.Y;
        var idealRect = GetRectSizeToFillDestinationRectAndMaintainSpecifiedAspectRatio(
            desiredSizeAspectRatio, physicalSize);

        GameScalingFactor scalingFactor;
        // The thresholds are the safe sizes from GetSafeSizeOfTexture. A fitted size of 600×900
        // exceeds 320×480 but fits within 640×960, so it picks x2.
        if (idealRect.X <= 320 && idealRect.Y <= 480)
        {
            scalingFactor = GameScalingFactor.x1;
        }
        else if (idealRect.X <= 640 && idealRect.Y <= 960)
        {
            scalingFactor = GameScalingFactor.x2;
        }
        else
        {
            scalingFactor = GameScalingFactor.x4;
        }

        var safeSizeOfTexture = GetSafeSizeOfTexture(scalingFactor);
        var adjustedSize = Point.Zero;
        // A device narrower than the virtual aspect keeps the safe width and takes more height,
        // and a wider one keeps the safe height and takes more width. For the x1 safe size of
        // 320×480 at an aspect of 0.5, the height becomes 320 / 0.5 = 640.
        if (deviceAspectRatio < desiredSizeAspectRatio)
        {
            var actualRenderHeight = safeSizeOfTexture.X / deviceAspectRatio;
            adjustedSize = new Point(safeSizeOfTexture.X, (int)actualRenderHeight);

            // If the texture is shorter than that, the crop uses the full texture height and
            // recomputes the width from the aspect ratio, so the crop stays within the texture
            // height.
            if (actualRenderHeight > _texture.Texture.Height)
            {
                actualRenderHeight = _texture.Texture.Height;
                var actualRenderWidth = actualRenderHeight * deviceAspectRatio;
                adjustedSize = new Point((int)actualRenderWidth, (int)actualRenderHeight);
            }
        }
        else
        {
            var actualRenderWidth = safeSizeOfTexture.Y * deviceAspectRatio;
            adjustedSize = new Point((int)actualRenderWidth, safeSizeOfTexture.Y);

            if (actualRenderWidth > _texture.Texture.Width)
            {
                actualRenderWidth = _texture.Texture.Width;
                var actualRenderHeight = actualRenderWidth / deviceAspectRatio;
                adjustedSize = new Point((int)actualRenderWidth, (int)actualRenderHeight);
            }
        }

        // Centres the crop within the region's whole underlying Texture, not within the region's
        // own bounds. Integer division drops any odd pixel.
        var newOrigin = new Point((_texture.Texture.Width - adjustedSize.X) / 2,
            (_texture.Texture.Height - adjustedSize.Y) / 2);

        var safeSourceRect = new Rectangle(newOrigin, adjustedSize);

        var destRect = new Rectangle(Point.Zero, physicalSize);
        spriteBatch.Draw(_texture.Texture, destRect, safeSourceRect, Color.White);
    }


    private Point GetRectSizeToFillDestinationRectAndMaintainSpecifiedAspectRatio(float sourceRectAspectRatio, Point sizeOfRectangleToFill)
        	{
        		// Picks the larger of two scales: one makes a shape of the given aspect (height 1)
        		// as wide as the target, and the other makes it as tall, so the result covers the
        		// target. For a 1000×1200 target at aspect 2/3, max(1500, 1200) = 1500 gives
        		// 1000×1500.
        		float scalingFactor = MathHelper.Max(sizeOfRectangleToFill.X / sourceRectAspectRatio, sizeOfRectangleToFill.Y / 1);
        
        		return new Point((int)(sourceRectAspectRatio * scalingFactor), (int)(1 * scalingFactor));
        	}

    private Point GetSafeSizeOfTexture(GameScalingFactor gameScalingFactor)
    {
        var visibleScreenSize = Point.Zero;
        switch (gameScalingFactor)
        {
            case GameScalingFactor.x1:
                visibleScreenSize = new Point(320, 480);
                break;
            case GameScalingFactor.x2:
                visibleScreenSize = new Point(640, 960);
                break;
            case GameScalingFactor.x4:
                visibleScreenSize = new Point(1280, 1920);
                break;
        }

        return visibleScreenSize;
    }
}
