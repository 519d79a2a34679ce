/*
 * Sets up the window and device, then builds the services in dependency order and registers them
 * with the game's service container. Initialize needs PlatformDependencies set before Run, because
 * the platform registers its own services partway through, and later steps read them. The first
 * screens are added last. Update first runs the continuations posted to the game's own
 * SynchronizationContext, so async code resumes on the game loop's thread.
 */
using System.Collections.Concurrent;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.GameSparksIntegration;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.OfflineChallengeMode;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.LocalHighScore;
using Yaht3D.SharedGame.Services.Themes;

namespace Yaht3D.SharedGame
{
    /// <summary>
    /// The game and its composition root: it creates and registers the services, then adds the first screens.
    /// </summary>
    public class Game1 : Game
    {
        private readonly GraphicsDeviceManager _graphics;
        /// <summary>
        /// Created with the game and installed as the current SynchronizationContext at the start
        /// of Initialize.
        /// </summary>
        private readonly GameThreadContext _gameThreadContext = new GameThreadContext();

        public Game1()
        {
            // A 480 by 720 portrait back buffer, with a depth buffer that also has a stencil.
            _graphics = new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = 480,
                PreferredBackBufferHeight = 720,
                PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8,
                SupportedOrientations = DisplayOrientation.Portrait
            };
            // Each screen draws into a render target and then onto the back buffer over the screens below it.
            _graphics.PreparingDeviceSettings += (_, e) =>
                e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents;

            Content.RootDirectory = "Content";
            IsMouseVisible = true;
            Window.AllowUserResizing = true;
        }

        /// <summary>
        /// Must be assigned before Run. Initialize calls RegisterPlatformDependencies on it and
        /// then reads services that are not added in this class.
        /// </summary>
        public IPlatformDependencies PlatformDependencies { get; set; }

        protected override void Initialize()
        {
            // The screens' awaits (e.g. ChallengeGameScreen's Task.Delay before its popup) resume on the game's thread.
            SynchronizationContext.SetSynchronizationContext(_gameThreadContext);
            // The resolution is read before the fonts cache their scaling and before any screen
            // exists.
            ResolutionHelper.UpdateResolution(GraphicsDevice);

            var screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            var eventAggregator = new EventAggregator();
            Services.AddService<IEventAggregator>(eventAggregator);

            var storageService = new StorageService(new EncryptionService());
            Services.AddService<IStorageService>(storageService);
            var settingsService = new SettingsService();
            Services.AddService<ISettingsService>(settingsService);

            var textureRegionService = new TextureRegionService(Content);
            Services.AddService<ITextureRegionService>(textureRegionService);
            var themeService = new ThemeService(textureRegionService, textureRegionService, eventAggregator);
            Services.AddService<IThemeService>(themeService);
            // The standard theme is requested through the aggregator as soon as the theme service
            // exists, before the fonts, UI factory and screens are created.
            eventAggregator.GetEvent<ThemeChangingEvent>().Publish(ThemeType.Standard);

            var resolutionAwareFonts = new ResolutionAwareFonts(Content);
            resolutionAwareFonts.UpdateFontCacheForCurrentScaling();
            Services.AddService<IResolutionAwareFonts>(resolutionAwareFonts);
            // Set as a static so the font extension methods can reach the resolution-aware fonts
            // without a service lookup.
            BitmapFontExtensions.ResolutionAwareFonts = resolutionAwareFonts;

            var soundEffectsService = new SoundEffectsService(settingsService);
            soundEffectsService.Initialise(Content);
            Services.AddService<ISoundEffectsService>(soundEffectsService);
            var musicService = new MusicService(settingsService, eventAggregator);
            musicService.Initialise(Content);
            Services.AddService<IMusicService>(musicService);
            Services.AddService<INavigationService>(new NavigationService(soundEffectsService, musicService, screenManager));

            var gameConfigurationService = new GameConfigurationService(storageService);
            Services.AddService<IGameConfigurationService>(gameConfigurationService);
            // Blocks Initialize until the offline configuration and then the online configuration
            // have finished loading.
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
            // Also blocks Initialize until the high scores have loaded.
            highScoreService.Initialise().GetAwaiter().GetResult();

            Services.AddService<IScorecardUiFactory>(new ScorecardUiFactory(themeService, textureRegionService));

            // The platform registers its services here. The next line's game-sparks manager and
            // the advert manager below are not added in this class, so they must come from this
            // call.
            PlatformDependencies.RegisterPlatformDependencies(this);
            Services.AddService<IChallengeManagerFactory>(new ChallengeManagerFactory(Services.GetService<IGameSparksManager>(), persistenceService));

            UiFactory.Initialise(themeService, textureRegionService, resolutionAwareFonts, soundEffectsService);
            // The task is discarded, so Initialize does not wait for advert setup. Its awaits
            // resume through the game thread context on later frames.
            _ = Services.GetService<IAdvertManagerService>().Initialise();

            // The background goes straight onto the screen manager with no controlling player. The
            // home screen goes through the navigation service.
            screenManager.AddScreen(new BackgroundScreen(), null);
            Services.GetService<INavigationService>().AddScreen(new HomeScreen());

            // Runs last so that the components, including the screen manager, initialise after
            // every service and the first screens exist.
            base.Initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            // Posted continuations run before the components update, so their changes show up in
            // the same frame.
            _gameThreadContext.RunPosted();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }

        // Queues the continuations posted to it; Update runs them between frames.
        private sealed class GameThreadContext : SynchronizationContext
        {
            /// <summary>
            /// A concurrent queue, because continuations can be posted from other threads, such as
            /// timer completions.
            /// </summary>
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> _posted = new();

            public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue((d, state));

            public void RunPosted()
            {
                // Anything posted while this loop runs is also run in the same call.
                while (_posted.TryDequeue(out var posted))
                    posted.Item1(posted.Item2);
            }
        }
    }
}
