/*
 * Hands out the UI atlas's regions: by name at 1x scale, and the same region at the current scale.
 */
using MonoGame.Extended.TextureAtlases;

namespace Yaht3D.SharedGame.Screens
{
    public interface ITextureRegionService
    {
        TextureRegion2D GetX1TextureRegion(string name);
        TextureRegion2D GetTextureRegionForCurrentScaling(TextureRegion2D x1TextureRegion);
    }

    public interface ITextureRegionServiceInitializer
    {
        /// <summary>Loads the named atlas for each scale.</summary>
        void Initialise(string textureAtlasFilename);
    }
}
