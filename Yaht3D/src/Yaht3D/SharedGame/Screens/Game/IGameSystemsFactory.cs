/*
 * Builds the systems of one game (dice roller, AI, UI adapters) for a challenge manager.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens.OfflineGame;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.Game
{
    /// <summary>
    /// Implementations put together a GameSystems instance for a single game from services that the
    /// caller already holds.
    /// </summary>
    public interface IGameSystemsFactory
    {
        /// <summary>
        /// The result comes back as a Task, so callers await it before using the GameSystems. The
        /// renderer, content, graphics device, UI and services all arrive as arguments rather than
        /// being fetched by the factory.
        /// </summary>
        Task<GameSystems> CreateGame(IResolutionAwareFonts resolutionAwareFonts, IGuiRenderer guiRenderer,
            IChallengeManager challengeManager, IEventAggregator eventAggregator, ContentManager content,
            GraphicsDevice graphicsDevice, OfflineGameUi ui, INavigationService navigationService,
            ISoundEffectsService soundEffectsService);
    }
}
