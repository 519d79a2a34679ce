/*
 * Picks a virtual screen size and an integer scale for the current back buffer, and offers helpers
 * that multiply layout values by that scale. UpdateResolution runs its steps in a fixed order
 * because each step uses the result before it. The order is aspect class, virtual size, scale
 * class, integer factor and scaled size, and the scaled size then goes to Resolution.Init. All
 * results live in static properties read across the game, so they are current only after
 * UpdateResolution has run for the present back buffer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Yaht3D.SharedGame.ResolutionIndependence
{
    public static class ResolutionHelper
    {
        public const int PortraitVirtualWidth = 320;
        public const int PortraitVirtualHeight = 480;
        public const int LandscapeVirtualWidth = 640;
        public const int LandscapeVirtualHeight = 480;
        public const int WideLandscapeVirtualWidth = 960;
        public const int WideLandscapeVirtualHeight = 480;

        private const float PortraitAspectRatio = 2f / 3f;
        private const float LandscapeAspectRatio = 1.33333333f;
        private const float WideLandscapeAspectRatio = 2f;

        public static GameAspectRatio GameAspectRatio { get; private set; }
        public static GameScalingFactor GameScalingFactor { get; private set; }
        public static Point VirtualResolution { get; private set; }
        public static Point ScaledVirtualResolution { get; private set; }
        /// <summary>
        /// Holds 1, 2 or 4 once UpdateResolution has run. Before that it is 0, so every GetScaled
        /// call returns 0.
        /// </summary>
        public static int ScalingFactor { get; set; }

        public static void UpdateResolution(GraphicsDevice graphicsDevice)
        {
            var backBufferWidth = graphicsDevice.PresentationParameters.BackBufferWidth;
            var backBufferHeight = graphicsDevice.PresentationParameters.BackBufferHeight;

            // Example: a 1080x1920 portrait back buffer gives Portrait, a virtual size of 320x568,
            // x4, and a scaled virtual size of 1280x2272.
            GameAspectRatio = GetAspectRatio(backBufferWidth, backBufferHeight);
            VirtualResolution = GetVirtualDimensions(GameAspectRatio, backBufferWidth, backBufferHeight);
            GameScalingFactor = GetGameScalingFactor(backBufferWidth, backBufferHeight, VirtualResolution);
            ScalingFactor = GetScalingFactor(GameScalingFactor);
            ScaledVirtualResolution = GetScaledVirtualDimensions(VirtualResolution, ScalingFactor);
            Resolution.Init(graphicsDevice, ScaledVirtualResolution.X, ScaledVirtualResolution.Y);
        }

        public static Rectangle GetScaledRectangle(Rectangle rectangle)
        {
            return new Rectangle(rectangle.X * ScalingFactor, rectangle.Y * ScalingFactor,
                rectangle.Width * ScalingFactor, rectangle.Height * ScalingFactor);
        }

        public static int GetScaledValue(this int value)
        {
            return value * ScalingFactor;
        }

        public static float GetScaledValue(float value)
        {
            return value * ScalingFactor;
        }

        private static GameAspectRatio GetAspectRatio(int backBufferWidth, int backBufferHeight)
        {
            var backBufferAspectRatio = (float)backBufferWidth / (float)backBufferHeight;
            // Ratios below the landscape constant are Portrait, ratios below 2 are Landscape, and
            // ratios of 2 or more are WideLandscape. A ratio exactly equal to a constant falls
            // into the wider class.
            if (backBufferAspectRatio < LandscapeAspectRatio)
            {
                return GameAspectRatio.Portrait;
            }

            if (backBufferAspectRatio < WideLandscapeAspectRatio)
            {
                return GameAspectRatio.Landscape;
            }

            return GameAspectRatio.WideLandscape;
        }

        private static GameScalingFactor GetGameScalingFactor(int backBufferWidth, int backBufferHeight, Point virtualResolution)
        {
            // The smallest factor wins as soon as either dimension fits. For example, 800x480 with
            // virtual 640x384 does not fit within 1x, but 800 <= 1280, so it gets x2.
            if (backBufferWidth <= virtualResolution.X || backBufferHeight <= virtualResolution.Y)
            {
                return GameScalingFactor.x1;
            }

            if (backBufferWidth <= virtualResolution.X * 2 || backBufferHeight <= virtualResolution.Y * 2)
            {
                return GameScalingFactor.x2;
            }

            return GameScalingFactor.x4;
        }

        private static Point GetVirtualDimensions(GameAspectRatio gameAspectRatio, int backBufferWidth, int backBufferHeight)
        {
            var width = 0;
            switch (gameAspectRatio)
            {
                case GameAspectRatio.Portrait:
                    width = PortraitVirtualWidth;
                    break;
                case GameAspectRatio.Landscape:
                    width = LandscapeVirtualWidth;
                    break;
                case GameAspectRatio.WideLandscape:
                    width = WideLandscapeVirtualWidth;
                    break;
            }

            // Only the width is fixed for each class. The height follows the back buffer's ratio
            // and is truncated, so a 1920x1080 Landscape buffer gives 640 * 0.5625 = 360.
            var height = (int)(width * (backBufferHeight / (float)backBufferWidth));

            return new Point(width, height);
        }

        private static Point GetScaledVirtualDimensions(Point virtualResolution, int scalingFactor)
        {
            return new Point(virtualResolution.X * scalingFactor, virtualResolution.Y * scalingFactor);
        }

        private static int GetScalingFactor(GameScalingFactor gameScalingFactor)
        {
            // Stays 0 for any value other than x1, x2 and x4, and that would make every scaled
            // size zero.
            var scalingFactor = 0;
            switch (gameScalingFactor)
            {
                case GameScalingFactor.x1:
                    scalingFactor = 1;
                    break;
                case GameScalingFactor.x2:
                    scalingFactor = 2;
                    break;
                case GameScalingFactor.x4:
                    scalingFactor = 4;
                    break;
            }

            return scalingFactor;
        }
    }
}
