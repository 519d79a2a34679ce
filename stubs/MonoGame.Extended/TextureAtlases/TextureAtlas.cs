// Stand-in for MonoGame.Extended.TextureAtlases: named regions of textures, nine-patch regions, an atlas that hands
// them out by name, SpriteBatch drawing of both, and the atlas's runtime content reader (content written by
// MonoGame.Extended.Content.Pipeline: texture pages, each with its named rectangles).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.Extended.TextureAtlases
{
    public class TextureRegion2D
    {
        public TextureRegion2D(string name, Texture2D texture, int x, int y, int width, int height)
        {
            Name = name;
            Texture = texture;
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public string Name { get; }
        public Texture2D Texture { get; }
        public int X { get; }
        public int Y { get; }
        public int Width { get; }
        public int Height { get; }
        public Rectangle Bounds => new(X, Y, Width, Height);
    }

    /// <summary>A region drawn stretched: its Padding edges keep their size, the middle stretches.</summary>
    public class NinePatchRegion2D : TextureRegion2D
    {
        public NinePatchRegion2D(string name, Texture2D texture, int x, int y, int width, int height, Thickness padding)
            : base(name, texture, x, y, width, height)
        {
            Padding = padding;
        }

        public Thickness Padding { get; }
    }

    public class TextureAtlas
    {
        private readonly Texture2D _texture;
        private readonly Dictionary<string, TextureRegion2D> _regions = new();

        /// <param name="texture">The page that CreateNinePatchRegion cuts from.</param>
        internal TextureAtlas(Texture2D texture)
        {
            _texture = texture;
        }

        /// <summary>
        /// A region whose name is already held replaces the earlier one here, whereas
        /// MonoGame.Extended refuses a duplicate region name with an exception.
        /// </summary>
        internal void AddRegion(TextureRegion2D region) => _regions[region.Name] = region;

        /// <returns>The region, or null when the atlas has none of that name.</returns>
        public TextureRegion2D GetRegion(string name) => _regions.GetValueOrDefault(name);

        public bool ContainsRegion(string name) => _regions.ContainsKey(name);

        public NinePatchRegion2D CreateNinePatchRegion(string name, int x, int y, int width, int height, Thickness padding)
        {
            var region = new NinePatchRegion2D(name, _texture, x, y, width, height, padding);
            AddRegion(region);
            return region;
        }
    }

    public static class TextureRegionSpriteBatchExtensions
    {
        /// <summary>Draws the region over destinationRectangle (a nine-patch keeps its edges), cut to clippingRectangle when given.</summary>
        public static void Draw(this SpriteBatch spriteBatch, TextureRegion2D region, Rectangle destinationRectangle, Color color,
            Rectangle? clippingRectangle = null)
        {
            if (region is not NinePatchRegion2D ninePatch)
            {
                DrawClipped(spriteBatch, region.Texture, region.Bounds, destinationRectangle, color, clippingRectangle);
                return;
            }

            var p = ninePatch.Padding;
            var source = region.Bounds;
            var dest = destinationRectangle;
            // Edges shrink in proportion when the destination is smaller than the padding.
            float fx = Math.Min(1f, p.Width == 0 ? 1f : (float)dest.Width / p.Width);
            float fy = Math.Min(1f, p.Height == 0 ? 1f : (float)dest.Height / p.Height);
            int dl = (int)(p.Left * fx), dr = (int)(p.Right * fx), dt = (int)(p.Top * fy), db = (int)(p.Bottom * fy);

            int[] sx = { source.Left, source.Left + p.Left, source.Right - p.Right, source.Right };
            int[] sy = { source.Top, source.Top + p.Top, source.Bottom - p.Bottom, source.Bottom };
            int[] dx = { dest.Left, dest.Left + dl, dest.Right - dr, dest.Right };
            int[] dy = { dest.Top, dest.Top + dt, dest.Bottom - db, dest.Bottom };
            for (var row = 0; row < 3; row++)
            for (var column = 0; column < 3; column++)
            {
                var s = new Rectangle(sx[column], sy[row], sx[column + 1] - sx[column], sy[row + 1] - sy[row]);
                var d = new Rectangle(dx[column], dy[row], dx[column + 1] - dx[column], dy[row + 1] - dy[row]);
                if (s.Width > 0 && s.Height > 0 && d.Width > 0 && d.Height > 0)
                    DrawClipped(spriteBatch, region.Texture, s, d, color, clippingRectangle);
            }
        }

        private static void DrawClipped(SpriteBatch spriteBatch, Texture2D texture, Rectangle source, Rectangle destination,
            Color color, Rectangle? clippingRectangle)
        {
            if (clippingRectangle is { } clip)
            {
                var visible = Rectangle.Intersect(destination, clip);
                if (visible.Width <= 0 || visible.Height <= 0)
                    return;

                float scaleX = (float)source.Width / destination.Width, scaleY = (float)source.Height / destination.Height;
                source = new Rectangle(
                    source.X + (int)((visible.X - destination.X) * scaleX),
                    source.Y + (int)((visible.Y - destination.Y) * scaleY),
                    (int)(visible.Width * scaleX), (int)(visible.Height * scaleY));
                destination = visible;
            }

            spriteBatch.Draw(texture, destination, source, color);
        }
    }

    public class TextureAtlasReader : ContentTypeReader<TextureAtlas>
    {
        protected override TextureAtlas Read(ContentReader input, TextureAtlas existingInstance)
        {
            TextureAtlas atlas = null;
            var pageCount = input.ReadInt32();
            for (var page = 0; page < pageCount; page++)
            {
                var texture = input.ReadObject<Texture2D>();
                atlas ??= new TextureAtlas(texture);
                var regionCount = input.ReadInt32();
                for (var i = 0; i < regionCount; i++)
                    atlas.AddRegion(new TextureRegion2D(input.ReadString(), texture,
                        input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32()));
            }

            return atlas;
        }
    }
}
