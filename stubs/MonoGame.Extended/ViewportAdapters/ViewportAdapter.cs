// Stand-in for MonoGame.Extended.ViewportAdapters.ViewportAdapter: maps between screen pixels and virtual pixels.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.Extended.ViewportAdapters
{
    public abstract class ViewportAdapter
    {
        protected ViewportAdapter(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get; }
        public abstract int VirtualWidth { get; }
        public abstract int VirtualHeight { get; }
        public abstract int ViewportWidth { get; }
        public abstract int ViewportHeight { get; }

        /// <summary>Virtual to screen scale.</summary>
        public abstract Matrix GetScaleMatrix();

        /// <summary>Screen pixel to virtual pixel.</summary>
        public abstract Point PointToScreen(int x, int y);

        public Point PointToScreen(Point point) => PointToScreen(point.X, point.Y);
    }
}
