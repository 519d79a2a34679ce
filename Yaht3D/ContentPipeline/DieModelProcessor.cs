// The die model processor: a ModelProcessor that also stores the mesh's vertices in Model.Tag as a
// VertexPositionNormalTexture[] (in vertex order), which DieSpecification and DieFactory read for the faces and the hull,
// and gives the dice BasicEffect materials.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;

namespace Yaht3D.ContentPipeline
{
    [ContentProcessor(DisplayName = "Die Model Processor")]
    public class DieModelProcessor : ModelProcessor
    {
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            var model = base.Process(input, context);
            var vertices = new List<VertexPositionNormalTexture>();
            foreach (var mesh in Meshes(input))
            {
                foreach (var geometry in mesh.Geometry)
                {
                    var normals = geometry.Vertices.Channels.Get<Vector3>(VertexChannelNames.Normal());
                    var textureCoordinates = geometry.Vertices.Channels.Get<Vector2>(VertexChannelNames.TextureCoordinate(0));
                    for (int i = 0; i < geometry.Vertices.VertexCount; i++)
                        vertices.Add(new VertexPositionNormalTexture(geometry.Vertices.Positions[i], normals[i], textureCoordinates[i]));
                }
            }
            model.Tag = vertices.ToArray();
            return model;
        }

        /// <summary>Every die material becomes a BasicEffect one (the dice roller sets its texture and lighting).</summary>
        protected override MaterialContent ConvertMaterial(MaterialContent material, ContentProcessorContext context) =>
            base.ConvertMaterial(new BasicMaterialContent { Name = material.Name }, context);

        private static IEnumerable<MeshContent> Meshes(NodeContent node) =>
            (node is MeshContent mesh ? new[] { mesh } : Enumerable.Empty<MeshContent>()).Concat(node.Children.SelectMany(Meshes));
    }
}
