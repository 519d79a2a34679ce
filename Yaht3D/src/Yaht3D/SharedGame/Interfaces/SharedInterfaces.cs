/*
 * Small shared contracts for deep cloning, drawing, input handling, loading-screen fade-out and ad
 * visibility updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.SharedGame.Framework;

namespace Yaht3D.SharedGame.Interfaces
{
    public interface IDeepCloneable
    {
        object DeepClone();
    }

    public interface IDeepCloneable<T> : IDeepCloneable
    {
        /// <summary>
        /// Hides the object-returning DeepClone, so implementers provide both a typed and an
        /// untyped copy.
        /// </summary>
        new T DeepClone();
    }

    public interface IDraw
    {
        void Draw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, GameTime gameTime);
        void PrepareDraw(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, GameTime gameTime);
    }

    public interface IFadeOutLoadingScreen
    {
        bool IsLoadingFinished { get; }

        void FadeOutLoadingScreen();
    }

    public interface IHandleInput
    {
        void HandleInput(InputState input, GameTime gameTime);
    }

    public interface IShowAds
    {
        void UpdateShowAds();
    }
}
