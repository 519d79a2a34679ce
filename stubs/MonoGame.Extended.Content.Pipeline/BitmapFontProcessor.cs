// Stand-in for MonoGame.Extended's BitmapFont content pipeline: builds a BitmapFont from a .spritefont description
// (imported by MonoGame's FontDescriptionImporter), letting MonoGame's FontDescriptionProcessor rasterise the glyphs,
// and writes it for MonoGame.Extended.BitmapFonts.BitmapFontReader (compiled into the game assembly Yaht3D).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace MonoGame.Extended.Content.Pipeline
{
    public class BitmapFontContent
    {
        public Texture2DContent Texture;
        public int LineHeight;
        /// <summary>Character, source rectangle on the texture, x/y offset from the pen position, x advance.</summary>
        public readonly List<(char Character, Rectangle Source, int XOffset, int YOffset, int XAdvance)> Glyphs = new();
    }

    [ContentProcessor(DisplayName = "BitmapFont Processor - MonoGame.Extended")]
    public class BitmapFontProcessor : ContentProcessor<FontDescription, BitmapFontContent>
    {
        /// <summary>When above zero, replaces the description's Size, so one description serves every size.</summary>
        public float Size { get; set; }

        public override BitmapFontContent Process(FontDescription input, ContentProcessorContext context)
        {
            if (Size > 0)
                input.Size = Size;

            var font = new FontDescriptionProcessor { TextureFormat = TextureProcessorOutputFormat.Color }.Process(input, context);
            var content = new BitmapFontContent { Texture = font.Texture, LineHeight = font.VerticalLineSpacing };
            for (var i = 0; i < font.CharacterMap.Count; i++)
            {
                var cropping = font.Cropping[i];
                var kerning = font.Kerning[i]; // X: left bearing, Y: glyph width, Z: right bearing
                content.Glyphs.Add((font.CharacterMap[i], font.Glyphs[i], (int)(kerning.X + cropping.X), cropping.Y,
                    (int)Math.Round(kerning.X + kerning.Y + kerning.Z + font.HorizontalSpacing)));
            }

            return content;
        }
    }

    [ContentTypeWriter]
    public class BitmapFontWriter : ContentTypeWriter<BitmapFontContent>
    {
        protected override void Write(ContentWriter output, BitmapFontContent value)
        {
            output.Write(1); // texture pages
            output.WriteObject(value.Texture);
            output.Write(value.LineHeight);
            output.Write(value.Glyphs.Count);
            foreach (var glyph in value.Glyphs)
            {
                output.Write((int)glyph.Character);
                output.Write(0); // page
                output.Write(glyph.Source.X);
                output.Write(glyph.Source.Y);
                output.Write(glyph.Source.Width);
                output.Write(glyph.Source.Height);
                output.Write(glyph.XOffset);
                output.Write(glyph.YOffset);
                output.Write(glyph.XAdvance);
            }
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform) =>
            "MonoGame.Extended.BitmapFonts.BitmapFontReader, Yaht3D";
    }
}
