using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.OfflineChallengeMode;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.LocalHighScore;

namespace Yaht3D.SharedGame
{
    /// <summary>
    /// The game and its composition root: it creates and registers the services, then adds the first screens.
    /// </summary>
    public class Game1 : Game
    {
        private readonly GraphicsDeviceManager _graphics;

        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = 480,
                PreferredBackBufferHeight = 720,
                PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8,
                SupportedOrientations = DisplayOrientation.Portrait
            };

            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        public IPlatformDependencies PlatformDependencies { get; set; }

        protected override void Initialize()
        {
            ResolutionHelper.UpdateResolution(GraphicsDevice);

            var screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            var eventAggregator = new EventAggregator();
            Services.AddService<IEventAggregator>(eventAggregator);

            var storageService = new StorageService(new EncryptionService());
            Services.AddService<IStorageService>(storageService);
            var settingsService = new SettingsService();
            Services.AddService<ISettingsService>(settingsService);

            var soundEffectsService = new SoundEffectsService(settingsService);
            soundEffectsService.Initialise(Content);
            Services.AddService<ISoundEffectsService>(soundEffectsService);
            var musicService = new MusicService(settingsService, eventAggregator);
            musicService.Initialise(Content);
            Services.AddService<IMusicService>(musicService);

            var gameConfigurationService = new GameConfigurationService(storageService);
            Services.AddService<IGameConfigurationService>(gameConfigurationService);
            gameConfigurationService.LoadOfflineConfigurationAsync().GetAwaiter().GetResult();
            gameConfigurationService.LoadOnlineConfigurationAsync().GetAwaiter().GetResult();

            var persistenceService = new OfflineGamePersistenceService(storageService);
            Services.AddService<IOfflineGamePersistenceService>(persistenceService);
            Services.AddService<IOfflineGameFactory>(new OfflineGameFactory(persistenceService));
            Services.AddService<IOfflineChallengeFactory>(new OfflineChallengeFactory(persistenceService));

            var challengeSpecService = new OfflineChallengeSpecService(storageService);
            var challengeResultsService = new OfflineChallengeResultsService(storageService);
            Services.AddService<IOfflineChallengeSpecService>(challengeSpecService);
            Services.AddService<IOfflineChallengeResultsService>(challengeResultsService);
            Services.AddService<IOfflineChallengeStatusService>(new OfflineChallengeStatusService(challengeSpecService, challengeResultsService));

            var highScoreService = new OfflineHighScoreService(storageService);
            Services.AddService<IOfflineHighScoreService>(highScoreService);
            highScoreService.Initialise().GetAwaiter().GetResult();

            base.Initialize();
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
