/*
 * Runs a local game of Yacht or Yahtzee against human and AI players. InitialiseNewGame builds a
 * new event aggregator and the offline UI, wires up the UI buttons, then awaits CreateGame.
 * CreateGame picks an AI service for the rule set and registers entity systems that share one
 * EntityManager and that aggregator. _initialised stays false until those systems are initialised.
 * When the game-finished event arrives, high scores are recorded, a results popup is shown, the
 * systems are uninitialised and saved pass-and-play games are deleted. The refresh-popup and
 * forfeit paths create a new game from the same spec, reload the challenge manager and run
 * InitialiseNewGame again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galmeren.DiceRoller;
using Galmeren.DiceRoller.Events;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Prism.Events;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Helpers;
using Yaht3D.SharedGame.Interfaces;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens.Game;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Screens.Rules;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.AI;
using Yaht3D.SharedGame.Services.LocalHighScore;
using Yaht3D.SharedGame.Systems;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using ExpectLongFrameEvent = Galmeren.DiceRoller.Events.ExpectLongFrameEvent;

namespace Yaht3D.SharedGame.Screens.OfflineGame
{
    public class OfflineGameScreen : GamePlayScreenBase
    {

        private OfflineGameUi _ui;
        /// <summary>
        /// Replaced on every InitialiseNewGame, so each new game's systems and subscriptions attach
        /// to a new instance rather than to the previous game's aggregator.
        /// </summary>
        private IEventAggregator _gameEventAggregator;
        
        public OfflineGameScreen(IChallengeManager challengeManager) : base(challengeManager)
        {
        }


        public override string ScreenName => "OfflineGameScreen";
        

        /// <summary>
        /// Declared async void, so callers cannot await it. Everything after the await of
        /// CreateGame finishes on a later continuation, and _initialised is what signals that the
        /// game is ready.
        /// </summary>
        protected override async void InitialiseNewGame()
        {
            // Cleared first because a restart re-enters this method while the old systems are
            // already uninitialised; it becomes true only once _gameSystems.Initialise has run.
            _initialised = false;

            _particleRenderer = new DeferredParticleRenderer();

            _gameEventAggregator = new EventAggregator();
            _gameEventAggregator.GetEvent<ExpectLongFrameEvent>().Subscribe(OnExpectLongFrame);
            _gameEventAggregator.GetEvent<GameFinishedEvent>().Subscribe(OnGameFinished);
            _gameEventAggregator.GetEvent<GameStartedEvent>().Subscribe(OnGameStarted);

            var adService = ScreenManager.Game.Services.GetService<IAdvertManagerService>();
            // An interstitial ad is requested on every call, including restarts from the finished
            // popup or a forfeit.
            adService.ShowOfflineGameInterstitialAd();

            var scorecardUiFactory = ScreenManager.Game.Services.GetService<IScorecardUiFactory>();

            _ui = UiFactory.MakeOfflineGameUi(
                adService,
                _resolutionAwareFonts,
                _textureRegionService, 
                scorecardUiFactory,
                _particleRenderer,
                Content, 
                _challengeManager.ScorecardSpec, 
                _challengeManager.GameSpec.DiceDefinition,
                _challengeManager.GameData.Players.Count);

            // The same UI object fills both base-class roles: ad display and fading out the
            // loading screen.
            _iShowAds = _ui;
            _iFadeOutLoadingScreen = _ui;
            _ui.RollButtonState = RollButtonState.Three;

            _ui.HomeButtonClicked += (sender, args) => OnHomeButtonClicked();
            _ui.ProfileButtonClicked += (sender, args) => OnProfileButtonClicked();
            _ui.RefreshButtonClicked += (sender, args) => OnRefreshButtonClicked();
            _ui.SettingsButtonClicked += (sender, args) => OnSettingsButtonClicked();
            _ui.RulesButtonClicked += (sender, args) => OnRulesButtonClicked(_challengeManager.GameData.Game);
            // The reveal button's press and release are republished on the game aggregator, with a
            // constant 0 payload, so systems built in CreateGame can react without referencing the
            // UI.
            _ui.RevealButtonPressed += (sender, args) => _gameEventAggregator.GetEvent<RevealButtonPressedEvent>().Publish(0);
            _ui.RevealButtonReleased += (sender, args) => _gameEventAggregator.GetEvent<RevealButtonReleasedEvent>().Publish(0);
            
            CreateUiManager(_ui);
            // One update with an empty GameTime runs the UI manager before ad visibility is
            // applied and the layout is recomputed, so the screen has a layout before the game
            // systems exist.
            UIManager.Update(new GameTime());
            _ui.UpdateShowAds();
            UIManager.UpdateLayout();

            var soundEffectsService = ScreenManager.Game.Services.GetService<ISoundEffectsService>();
            _gameSystems = await CreateGame(
                _resolutionAwareFonts,
                null,
                _challengeManager,
                _gameEventAggregator,
                Content,
                ScreenManager.GraphicsDevice,
                _ui,
                _navigationService,
                soundEffectsService);
            _gameSystems.Initialise();

            _initialised = true;
        }

        private void OnRulesButtonClicked(string game)
        {
            // The rule set is derived from the game name. Any value other than Yacht or Yahtzee
            // opens no rules screen.
            GameRules gameRules = OfflineGameNameHelper.GetGameRules(game);
            if (gameRules == GameRules.Yacht)
            {
                _navigationService.AddScreen(new YachtRulesScreen());
            }
            else if (gameRules == GameRules.Yahtzee)
            {
                _navigationService.AddScreen(new YahtzRulesScreen());
            }
        }

        private void OnGameStarted(int _)
        {
        }

        /// <summary>
        /// async void event handler. The stored best score is read before the new scores are added,
        /// so the popup compares against the best from earlier games.
        /// </summary>
        private async void OnGameFinished(List<PlayerFinalScore> finalScores)
        {
            GameRules gameRules = OfflineGameNameHelper.GetGameRules(_challengeManager.GameSpec.Name);
            NumOfSidesOnDice numOfSidesOnDice = OfflineGameNameHelper.GetNumOfSidesOnDice(_challengeManager.GameSpec.Name);

            var offlineHighScoreService = ScreenManager.Game.Services.GetService<IOfflineHighScoreService>();
            int bestHighScore = offlineHighScoreService.GetHighScore(gameRules, numOfSidesOnDice);

            var popup = new FinishedOfflineGamePopup(finalScores, bestHighScore);
            popup.RefreshClicked += (sender, args) => OnGameFinishedPopupRefreshClicked(popup);
            popup.HomeClicked += (sender, args) => OnGameFinishedPopupHomeClicked(popup);
            _navigationService.AddScreen(popup);

            // Collects the scores of every player whose type is "Human". AI scores are never
            // saved.
            var playerScores = finalScores.Where(p => p.PlayerType == "Human").Select(p => p.Score).ToArray();
            // AddHighScores receives the whole human score array once per human player: with
            // humans scoring 200 and 150 it is called twice with {200, 150}. With no human player
            // it is not called.
            foreach (var finalScore in finalScores)
            {
                if (finalScore.PlayerType == "Human")
                {
                    offlineHighScoreService.AddHighScores(gameRules, numOfSidesOnDice, playerScores);
                }
            }

            // Systems are uninitialised before the saved pass-and-play games are deleted, and the
            // popup stays open above the screen.
            _gameSystems.UnInitialise();

            await ScreenManager.Game.Services.GetService<IOfflineGamePersistenceService>().DeleteAllGames(OfflineGameType.PassNPlay);
        }

        /// <summary>
        /// Closes the popup and creates a new game from the current GameSpec. The challenge manager
        /// is replaced before InitialiseNewGame so the new UI and systems read the new game's data.
        /// </summary>
        private async void OnGameFinishedPopupRefreshClicked(FinishedOfflineGamePopup popup)
        {
            _navigationService.ExitScreen(popup);

            var persistenceService = ScreenManager.Game.Services.GetService<IOfflineGamePersistenceService>();

            var factory = ScreenManager.Game.Services.GetService<IOfflineGameFactory>();

            var gameId = await factory.CreateGame(_challengeManager.GameSpec);

            _challengeManager = await ScreenManager.Game.Services.GetService<IChallengeManagerFactory>()
                .LoadOfflineChallenge(OfflineGameType.PassNPlay, gameId);

            InitialiseNewGame();
        }

        /// <summary>
        /// Deletes the saved pass-and-play games before uninitialising the current systems, then
        /// builds a new game with the same spec, reloads the challenge manager and reinitialises.
        /// </summary>
        protected override async void OnRefreshPopupForfeitButtonClicked()
        {
            var offlinePersistenceService = ScreenManager.Game.Services.GetService<IOfflineGamePersistenceService>();
            var factory = ScreenManager.Game.Services.GetService<IOfflineGameFactory>();
            
            await offlinePersistenceService.DeleteAllGames(OfflineGameType.PassNPlay);
            _gameSystems.UnInitialise();
            var gameId = await factory.CreateGame(_challengeManager.GameSpec);

            _challengeManager = await ScreenManager.Game.Services.GetService<IChallengeManagerFactory>()
                .LoadOfflineChallenge(OfflineGameType.PassNPlay, gameId);

            InitialiseNewGame();
        }

        /// <summary>
        /// The screen is exited before cleanup. The returned task completes only after the saved
        /// pass-and-play games are deleted.
        /// </summary>
        protected override async Task QuitGame()
        {
            _navigationService.ExitScreen(this);
            _gameSystems.UnInitialise();
            await ScreenManager.Game.Services.GetService<IOfflineGamePersistenceService>().DeleteAllGames(OfflineGameType.PassNPlay);
        }


        /// <summary>
        /// Assembles the game's systems. All of them share entityManager and eventAggregator, which
        /// is how they exchange state and messages. The dice roller manager is awaited before any
        /// system that needs it is constructed.
        /// </summary>
        public async Task<GameSystems> CreateGame(
            IResolutionAwareFonts resolutionAwareFonts,
            IGuiRenderer guiRenderer,
            IChallengeManager challengeManager,
            IEventAggregator eventAggregator,
            ContentManager content,
            GraphicsDevice graphicsDevice,
            OfflineGameUi offlineGameUi,
            INavigationService navigationService, 
            ISoundEffectsService soundEffectsService)
        {
            var storageService = ScreenManager.Game.Services.GetService<IStorageService>();
            var settingsService = ScreenManager.Game.Services.GetService<ISettingsService>();
            var entityManager = new EntityManager();

            IScoringService scoringService = new ScoringService(challengeManager.ScorecardSpec);
            // The AI is chosen from the rule set named by GameData.Game. Any other rule set
            // throws, so no systems are built.
            var gameRules = OfflineGameNameHelper.GetGameRules(challengeManager.GameData.Game);
            IAiService aiService;
            switch (gameRules)
            {
                case GameRules.Yacht:
                    aiService = new YachtAiService(scoringService, challengeManager.ScorecardSpec);
                    break;
                case GameRules.Yahtzee:
                    aiService = new YahtzeeAiService(scoringService, challengeManager.ScorecardSpec);
                    break;
                default:
                    throw new Exception($"Game not supported - {challengeManager.GameData.Game}");
            }

            var diceRollerManager = await InitialiseDiceRollerManager(storageService, eventAggregator, content, graphicsDevice);
            var gameSystem = new GameSystem(entityManager, challengeManager, eventAggregator);
            var diceRollSystem = new DiceRollSystem(
                challengeManager.GameSpec.DiceDefinition,
                entityManager,
                diceRollerManager,
                eventAggregator,
                settingsService);
            // The adapter gives the dice system the dice area taken from the offline UI.
            diceRollSystem.DiceArea = new OfflineGameUiDiceAreaAdapter(offlineGameUi);
            var humanPlayerSystem = new HumanPlayerSystem(entityManager, eventAggregator);
            var scorecardHelpPopupService = new ScorecardHelpPopupService(challengeManager.GameSpec.DiceDefinition,
                challengeManager.GameSpec.ScorecardDefinition, navigationService);
            var offlineGameUiSystem = new OfflineGameUiSystem(entityManager, offlineGameUi, scoringService,
                eventAggregator, navigationService, soundEffectsService, scorecardHelpPopupService);
            // The AI player rolls through the same dice roller manager as the dice roll system, so
            // both act on one set of dice.
            var aiPlayerSystem = new AiPlayerSystem(eventAggregator, aiService, diceRollerManager,
                entityManager);

            var gameSystems = new GameSystems(entityManager);
            // Every system is registered for updates, but only the dice roll system also receives
            // input and draws.
            gameSystems.AddSystems(gameSystem, diceRollSystem, humanPlayerSystem, offlineGameUiSystem, aiPlayerSystem);
            gameSystems.AddInputHandlers(diceRollSystem);
            gameSystems.AddRenderers(diceRollSystem);

            return gameSystems;
        }

        
    }
}
