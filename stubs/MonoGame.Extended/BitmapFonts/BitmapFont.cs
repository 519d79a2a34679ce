// Stand-in for MonoGame.Extended.BitmapFonts: a bitmap font (glyph regions on texture pages) that lays out,
// measures and draws text, and its runtime content reader (content written by MonoGame.Extended.Content.Pipeline).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.TextureAtlases;

namespace MonoGame.Extended.BitmapFonts
{
    public class BitmapFontRegion
    {
        public BitmapFontRegion(TextureRegion2D textureRegion, int character, int xOffset, int yOffset, int xAdvance)
        {
            TextureRegion = textureRegion;
            Character = character;
            XOffset = xOffset;
            YOffset = yOffset;
            XAdvance = xAdvance;
        }

        public TextureRegion2D TextureRegion { get; }
        public int Character { get; }
        public int XOffset { get; }
        public int YOffset { get; }
        public int XAdvance { get; }
        public int Width => TextureRegion.Width;
    }

    /// <summary>One character of laid-out text; FontRegion is null for characters the font has no image for (e.g. '\n').</summary>
    public struct BitmapFontGlyph
    {
        public int Character;
        public Vector2 Position;
        public BitmapFontRegion FontRegion;
    }

    public class BitmapFont
    {
        private readonly Dictionary<int, BitmapFontRegion> _regions;

        public BitmapFont(string name, IEnumerable<BitmapFontRegion> regions, int lineHeight)
        {
            Name = name;
            LineHeight = lineHeight;
            _regions = regions.ToDictionary(r => r.Character);
        }

        /// <summary>The asset name the font was loaded under.</summary>
        public string Name { get; }
        public int LineHeight { get; }
        public int LetterSpacing { get; set; }

        public IEnumerable<BitmapFontGlyph> GetGlyphs(string text, Vector2? position = null)
        {
            var origin = position ?? Vector2.Zero;
            var cursor = origin;
            foreach (var character in text)
            {
                if (character == '\n')
                {
                    yield return new BitmapFontGlyph { Character = character, Position = cursor };
                    cursor = new Vector2(origin.X, cursor.Y + LineHeight);
                    continue;
                }

                // Each char is looked up on its own, with no kerning between neighbours, so
                // surrogate pairs are not joined; MonoGame.Extended reads whole code points and
                // adds each region's kerning amount for the following character.
                _regions.TryGetValue(character, out var region);
                if (region == null)
                {
                    yield return new BitmapFontGlyph { Character = character, Position = cursor };
                    continue;
                }

                yield return new BitmapFontGlyph
                {
                    Character = character,
                    Position = cursor + new Vector2(region.XOffset, region.YOffset),
                    FontRegion = region
                };
                cursor.X += region.XAdvance + LetterSpacing;
            }
        }

        public Size2 MeasureString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return Size2.Empty;

            float width = 0;
            var lines = 1;
            foreach (var glyph in GetGlyphs(text))
            {
                if (glyph.FontRegion != null)
                    width = Math.Max(width, glyph.Position.X + glyph.FontRegion.Width);
                if (glyph.Character == '\n')
                    lines++;
            }

            return new Size2(width, lines * LineHeight);
        }
    }

    public static class BitmapFontSpriteBatchExtensions
    {
        /// <summary>Draws the text with its top-left at position; glyphs are cut to clippingRectangle when given.</summary>
        public static void DrawString(this SpriteBatch spriteBatch, BitmapFont font, string text, Vector2 position, Color color,
            Rectangle? clippingRectangle = null)
        {
            foreach (var glyph in font.GetGlyphs(text, position))
            {
                if (glyph.FontRegion == null)
                    continue;

                var region = glyph.FontRegion.TextureRegion;
                var destination = new Rectangle((int)Math.Round(glyph.Position.X), (int)Math.Round(glyph.Position.Y), region.Width, region.Height);
                spriteBatch.Draw(region, destination, color, clippingRectangle);
            }
        }
    }

    public class BitmapFontReader : ContentTypeReader<BitmapFont>
    {
        protected override BitmapFont Read(ContentReader input, BitmapFont existingInstance)
        {
            // Page textures are read as objects embedded in the asset, whereas MonoGame.Extended's
            // reader reads texture asset names and loads each one through the content manager.
            var pages = new Texture2D[input.ReadInt32()];
            for (var i = 0; i < pages.Length; i++)
                pages[i] = input.ReadObject<Texture2D>();

            var lineHeight = input.ReadInt32();
            var regions = new BitmapFontRegion[input.ReadInt32()];
            for (var i = 0; i < regions.Length; i++)
            {
                var character = input.ReadInt32();
                var page = pages[input.ReadInt32()];
                var textureRegion = new TextureRegion2D(((char)character).ToString(), page,
                    input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32());
                regions[i] = new BitmapFontRegion(textureRegion, character, input.ReadInt32(), input.ReadInt32(), input.ReadInt32());
            }

            return new BitmapFont(input.AssetName, regions, lineHeight);
        }
    }
}
