/*
 * Platform hooks: registering platform services on the game, prompting for text, and rendering
 * text to a texture.
 */
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Graphics;

namespace Yaht3D.SharedGame.PlatformAbstractions
{
    public interface IPlatformDependencies
    {
        void RegisterPlatformDependencies(Game1 game);
    }

    public interface ITextEntryPromptService
    {
        /// <summary>
        /// Completes with the entered text once the prompt closes.
        /// </summary>
        Task<string> ShowTextEntryPrompt(string prompt, string textToEdit);
    }

    public interface ITextToTextureService
    {
        Task<Texture2D> GetTexture(GraphicsDevice graphicsDevice, double fontSize, string text);
    }
}
