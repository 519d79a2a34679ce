using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Yaht3D.SharedGame.ResolutionIndependence
{
    /// <summary>
    /// Utility class for resolution independent rendering.
    /// </summary>
    public static class Resolution
    {
        static GraphicsDevice device;
        static Matrix scaleMatrix;
        static bool isScaleMatrixDirty = false;

        public static Matrix TransformationMatrix
        {
            get
            {
                if (isScaleMatrixDirty)
                    RecreateScaleMatrix();

                return scaleMatrix;
            }
        }
        public static int BackBufferWidth { get; private set; }
        public static int BackBufferHeight { get; private set; }

        /// <summary>
        /// The resolution the game is programed for
        /// </summary>
        public static int VirtualWidth { get; private set; }
        public static int VirtualHeight { get; private set; }

        static Viewport viewport;

        /// <summary>
        /// Initialized the Resolution class. Needed to calculate the scalematrix.
        /// </summary>
        /// <param name="device">The graphics devide</param>
        /// <param name="virtualWidth">The programmed width</param>
        /// <param name="virtualHeight">The programmed height</param>
        public static void Init(GraphicsDevice device, int virtualWidth, int virtualHeight)
        {
            Resolution.device = device;
            SetVirtualResolution(virtualWidth, virtualHeight);
            GetCurrentHeightAndWidthOfBackBuffer();
        }

        /// <summary>
        /// Set the virtual width and height
        /// </summary>
        /// <param name="width">The width</param>
        /// <param name="height">The height</param>
        public static void SetVirtualResolution(int width, int height)
        {
            Resolution.VirtualWidth = width;
            Resolution.VirtualHeight = height;

            isScaleMatrixDirty = true;
        }

        public static void BeginDraw()
        {
            isScaleMatrixDirty = true; // force recalculation (if back-buffer size changes)
            GetCurrentHeightAndWidthOfBackBuffer();
            ResetViewport();
        }

        private static void GetCurrentHeightAndWidthOfBackBuffer()
        {
            BackBufferWidth = device.PresentationParameters.BackBufferWidth;
            BackBufferHeight = device.PresentationParameters.BackBufferHeight;
        }

        /// <summary>
        /// Recreates the scaling matrix based of the current screen resolution
        /// </summary>
        private static void RecreateScaleMatrix()
        {
            isScaleMatrixDirty = false;
            scaleMatrix = Matrix.CreateScale(
                         (float)device.Viewport.Width / VirtualWidth,
                         (float)device.Viewport.Width / VirtualWidth,
                         1f);
        }

        /// <summary>
        /// Transform Screen Coordinate to Game Coordinate
        /// </summary>
        /// <param name="screenPosition"></param>
        /// <returns></returns>
        public static Vector2 ToVirtual(this Vector2 screenPosition)
        {
            return Vector2.Transform(screenPosition - new Vector2(viewport.X, viewport.Y), Matrix.Invert(TransformationMatrix));
        }

        public static Rectangle ToVirtual(Rectangle screenRect)
        {
            var leftUpper = ToVirtual(new Point(screenRect.Left, screenRect.Top));
            var rightLower = ToVirtual(new Point(screenRect.Right, screenRect.Bottom));
            return new Rectangle(leftUpper, rightLower - leftUpper);
        }

        public static Point ToVirtual(Point screenPosition)
        {
            var virtualPosition = Vector2.Transform(new Vector2(screenPosition.X, screenPosition.Y) - new Vector2(viewport.X, viewport.Y), Matrix.Invert(TransformationMatrix));
            return new Point((int)virtualPosition.X, (int)virtualPosition.Y);
        }

        public static Point ToDisplay(Point virtualPosition)
        {
            Vector2 viewportOffset = new Vector2(viewport.X, viewport.Y);
            var screenSpacePosition = Vector2.Transform(new Vector2(virtualPosition.X, virtualPosition.Y), TransformationMatrix);
            Vector2 displayPosition = screenSpacePosition + viewportOffset;
            return new Point((int)displayPosition.X, (int)displayPosition.Y);
        }

        public static Rectangle ToDisplay(Rectangle virtualRectangle)
        {
            var topLeft = ToDisplay(virtualRectangle.Location);
            var bottomRight = ToDisplay(new Point(virtualRectangle.Right, virtualRectangle.Bottom));
            return new Rectangle(topLeft.X,
                                 topLeft.Y,
                                 bottomRight.X - topLeft.X,
                                 bottomRight.Y - topLeft.Y);
        }

        /// <summary>
        /// Sets the device to use the draw pump
        /// Sets correct aspect ratio
        /// </summary>
        public static void ResetViewport()
        {
            float targetAspectRatio = GetAspectRatio(VirtualWidth, VirtualHeight);
            float backBufferAspectRatio = GetAspectRatio(BackBufferWidth, BackBufferHeight);
            // figure out the largest area that fits in this resolution at the desired aspect ratio
            int width = BackBufferWidth;
            int height = BackBufferHeight;
            if (targetAspectRatio > backBufferAspectRatio)
            {
                // LetterBox
                height = (int)(width / targetAspectRatio + .5f);
            }
            else
            {
                // PillarBox
                width = (int)(height * targetAspectRatio + .5f);
            }

            // set up the new viewport centered in the backbuffer
            viewport = new Viewport
            {
                X = BackBufferWidth / 2 - width / 2,
                Y = BackBufferHeight / 2 - height / 2,
                Width = width,
                Height = height,
                MinDepth = 0,
                MaxDepth = 1
            };

            device.Viewport = viewport;
        }

        public static void FullViewport()
        {
            viewport = new Viewport(0, 0, BackBufferWidth, BackBufferHeight);
            device.Viewport = viewport;
        }

        private static float GetAspectRatio(int width, int height)
        {
            return (float)width / (float)height;
        }
    }
}
