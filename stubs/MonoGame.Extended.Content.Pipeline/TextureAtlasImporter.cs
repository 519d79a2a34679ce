// Stand-in for MonoGame.Extended's TextureAtlas content pipeline: imports a JSON list of texture pages, each an image
// file (relative to the JSON) with named rectangles on it:
//   [ { "image": "Atlas.png", "regions": { "Icons/star": [x, y, width, height], ... } }, ... ]
// and writes them for MonoGame.Extended.TextureAtlases.TextureAtlasReader (compiled into the game assembly Yaht3D).
using System.Text.Json;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace MonoGame.Extended.Content.Pipeline
{
    public class TextureAtlasContent
    {
        public readonly List<(TextureContent Texture, List<(string Name, Rectangle Bounds)> Regions)> Pages = new();
    }

    [ContentImporter(".json", DisplayName = "TextureAtlas JSON Importer - MonoGame.Extended", DefaultProcessor = nameof(TextureAtlasProcessor))]
    public class TextureAtlasJsonImporter : ContentImporter<TextureAtlasContent>
    {
        public override TextureAtlasContent Import(string filename, ContentImporterContext context)
        {
            var atlas = new TextureAtlasContent();
            using var document = JsonDocument.Parse(File.ReadAllText(filename));
            foreach (var page in document.RootElement.EnumerateArray())
            {
                var imagePath = Path.Combine(Path.GetDirectoryName(filename)!, page.GetProperty("image").GetString()!);
                context.AddDependency(imagePath);
                var regions = page.GetProperty("regions").EnumerateObject()
                    .Select(r => (r.Name, new Rectangle(r.Value[0].GetInt32(), r.Value[1].GetInt32(), r.Value[2].GetInt32(), r.Value[3].GetInt32())))
                    .ToList();
                atlas.Pages.Add((new TextureImporter().Import(imagePath, context), regions));
            }

            return atlas;
        }
    }

    [ContentProcessor(DisplayName = "TextureAtlas Processor - MonoGame.Extended")]
    public class TextureAtlasProcessor : ContentProcessor<TextureAtlasContent, TextureAtlasContent>
    {
        /// <summary>Runs MonoGame's TextureProcessor (premultiplied alpha, Color format) over every page.</summary>
        public override TextureAtlasContent Process(TextureAtlasContent input, ContentProcessorContext context)
        {
            var output = new TextureAtlasContent();
            foreach (var (texture, regions) in input.Pages)
                output.Pages.Add((new TextureProcessor().Process(texture, context), regions));
            return output;
        }
    }

    [ContentTypeWriter]
    public class TextureAtlasWriter : ContentTypeWriter<TextureAtlasContent>
    {
        protected override void Write(ContentWriter output, TextureAtlasContent value)
        {
            output.Write(value.Pages.Count);
            foreach (var (texture, regions) in value.Pages)
            {
                output.WriteObject(texture);
                output.Write(regions.Count);
                foreach (var (name, bounds) in regions)
                {
                    output.Write(name);
                    output.Write(bounds.X);
                    output.Write(bounds.Y);
                    output.Write(bounds.Width);
                    output.Write(bounds.Height);
                }
            }
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform) =>
            "MonoGame.Extended.TextureAtlases.TextureAtlasReader, Yaht3D";
    }
}
