/*
 * Runs one offline challenge game. Each run builds the challenge UI, wires its buttons to
 * navigation and to a per-game event aggregator, then asynchronously assembles entity systems for
 * dice rolling, human input and scorecard UI. When the game finishes, the first final score is
 * graded into 0–3 stars against the spec's thresholds, reported to analytics, saved and shown in a
 * completion popup. Retry, forfeit and an unlocked next stage all rebuild the same way: create a
 * game from a spec, load a challenge manager for the returned id, then rerun InitialiseNewGame.
 * Quitting exits the screen, uninitialises the systems and deletes stored challenge games.
 */
using System;
using System.Collections.Generic;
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
using Yaht3D.SharedGame.Interfaces;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.OfflineChallengeMode;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens.Game;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Screens.Rules;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.Systems;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens.ChallengeGame
{
	public class ChallengeGameScreen : GamePlayScreenBase
	{
		/// <summary>
		/// Replaced when advancing to the next stage, so later star grading, analytics and retries
		/// use the new challenge number and thresholds.
		/// </summary>
		private OfflineChallengeSpec _offlineChallengeSpec;
		private ChallengeGameUi _ui;
		private IEventAggregator _gameEventAggregator;

		public ChallengeGameScreen(IChallengeManager challengeManager, OfflineChallengeSpec offlineChallengeSpec) : base(challengeManager)
		{
			_offlineChallengeSpec = offlineChallengeSpec;
		}

		public override string ScreenName => "ChallengeGame";

		protected override async void InitialiseNewGame()
		{
			// Stays false until the systems are built at the end of this method; because the
			// method is async void, callers regain control at the first await, before that point.
			_initialised = false;
			_particleRenderer = new DeferredParticleRenderer();

			// A new aggregator is made on every initialisation, and the subscriptions here and
			// every system built below share this one instance.
			_gameEventAggregator = new EventAggregator();
			_gameEventAggregator.GetEvent<ExpectLongFrameEvent>()
				.Subscribe(OnExpectLongFrame);
			_gameEventAggregator.GetEvent<GameFinishedEvent>()
							.Subscribe(OnGameFinished);
			_gameEventAggregator.GetEvent<GameStartedEvent>()
							.Subscribe(OnGameStarted);


			// Runs on every initialisation, so retries and next stages also show the interstitial.
			var advertManagerService = ScreenManager.Game.Services.GetService<IAdvertManagerService>();
			advertManagerService.ShowOfflineChallengeInterstitialAd();

			var scorecardUiFactory = ScreenManager.Game.Services.GetService<IScorecardUiFactory>();
			var themeService = ScreenManager.Game.Services.GetService<IThemeService>();
			_ui = UiFactory.MakeChallengeGameUi(advertManagerService, scorecardUiFactory,
												_resolutionAwareFonts, _textureRegionService,
												_particleRenderer, Content, _challengeManager.ScorecardSpec,
												_offlineChallengeSpec);

			// The UI object serves as both the loading-screen fader and the ad display held in
			// base-class fields.
			_iFadeOutLoadingScreen = _ui;
			_iShowAds = _ui;

			_ui.RollButtonState = RollButtonState.Three;

			_ui.HomeButtonClicked += (sender, args) => OnHomeButtonClicked();
			_ui.ProfileButtonClicked += (sender, args) => OnProfileButtonClicked();
			_ui.RefreshButtonClicked += (sender, args) => OnRefreshButtonClicked();
			_ui.SettingsButtonClicked += (sender, args) => OnSettingsButtonClicked();
			_ui.RulesButtonClicked += (sender, args) => OnRulesButtonClicked();
			// The reveal button only publishes aggregator events with payload 0, leaving the
			// reaction to whichever systems subscribe.
			_ui.RevealButtonPressed += (sender, args) => _gameEventAggregator.GetEvent<RevealButtonPressedEvent>().Publish(0);
			_ui.RevealButtonReleased += (sender, args) => _gameEventAggregator.GetEvent<RevealButtonReleasedEvent>().Publish(0);

			// One update with an empty GameTime and a layout pass run before the await below, so
			// the UI is laid out while the dice roller is still loading.
			CreateUiManager(_ui);
			UIManager.Update(new GameTime());
			_ui.UpdateShowAds();
			UIManager.UpdateLayout();

			var soundEffectsService = ScreenManager.Game.Services.GetService<ISoundEffectsService>();
			_gameSystems = await CreateGame(_resolutionAwareFonts, null, _challengeManager, _gameEventAggregator,
											Content, ScreenManager.GraphicsDevice, _ui,
											_navigationService, soundEffectsService);
			// Systems are initialised only after the awaited creation completes, and only then is
			// the screen marked initialised.
			_gameSystems.Initialise();

			_initialised = true;
		}

		private void OnRulesButtonClicked()
		{
			_navigationService.AddScreen(new ChallengeRulesScreen());
		}

		private void OnGameStarted(int obj)
		{
		}

		/// <summary>
		/// Only finalScores[0] is read, so an empty list would throw here. Example: thresholds
		/// 100/150/200 and a score of 160 fail the 3-star test, pass the 2-star test and give
		/// NumOfStars 2.
		/// </summary>
		private async void OnGameFinished(List<PlayerFinalScore> finalScores)
		{
			var offlineChallengeResultsService = ScreenManager.Game.Services.GetService<IOfflineChallengeResultsService>();

			var score = finalScores[0].Score;

			var offlineChallengeResult = new OfflineChallengeResult
			{
				ChallengeNumber = _offlineChallengeSpec.ChallengeNumber,
				Score = score,
				NumOfStars = score >= _offlineChallengeSpec.Star3Score ? 3
							: score >= _offlineChallengeSpec.Star2Score ? 2
							: score >= _offlineChallengeSpec.Star1Score ? 1
							: 0
			};

			// The same threshold cascade is mapped to analytics results, with a score below every
			// threshold reported as PassNoStar.
			AnalyticsHelper.TrackOfflineChallengeResult(_offlineChallengeSpec.ChallengeNumber.ToString(),
				score >= _offlineChallengeSpec.Star3Score ? ChallengeResult.Pass3Star
				: score >= _offlineChallengeSpec.Star2Score ? ChallengeResult.Pass2Star
				: score >= _offlineChallengeSpec.Star1Score ? ChallengeResult.Pass1Star
				: ChallengeResult.PassNoStar);

			// The result is saved before the popup appears.
			await offlineChallengeResultsService.SaveOfflineChallengeResult(offlineChallengeResult);


			// Needed to allow the last rolled dice to settle before we move on to new popup.
			await Task.Delay(200);

			var popup = new ChallengeCompletePopup();
			popup.OfflineChallengeResult = offlineChallengeResult;
			popup.RefreshClicked += (sender, args) => OnGameFinishedPopupRefreshClicked(popup);
			popup.HomeClicked += (sender, args) => OnGameFinishedPopupHomeClicked(popup);
			popup.NextStageClicked += (sender, args) => OnGameFinishedPopupNextStageClicked(popup);

			_navigationService.AddScreen(popup);

			// Stored challenge games are removed only after the popup has been added.
			var offlineGamePersistenceService = ScreenManager.Game.Services.GetService<IOfflineGamePersistenceService>();
			await offlineGamePersistenceService.DeleteAllGames(OfflineGameType.Challenge);
		}

		/// <summary>
		/// Retry closes the popup and starts a fresh game with the unchanged spec.
		/// </summary>
		private async void OnGameFinishedPopupRefreshClicked(ChallengeCompletePopup popup)
		{
			_navigationService.ExitScreen(popup);

			var offlineChallengeFactory = ScreenManager.Game.Services.GetService<IOfflineChallengeFactory>();
			var id = await offlineChallengeFactory.CreateGame(_offlineChallengeSpec);
			var challengeManagerFactory = ScreenManager.Game.Services.GetService<IChallengeManagerFactory>();
			_challengeManager = await challengeManagerFactory.LoadOfflineChallenge(OfflineGameType.Challenge, id);

			InitialiseNewGame();
		}

		/// <summary>
		/// Unlike the popup retry, this path records a Retry result and deletes stored challenge
		/// games before creating the new one.
		/// </summary>
		protected override async void OnRefreshPopupForfeitButtonClicked()
		{
			AnalyticsHelper.TrackOfflineChallengeResult(_offlineChallengeSpec.ChallengeNumber.ToString(), ChallengeResult.Retry);

			var offlineGamePersistenceService = ScreenManager.Game.Services.GetService<IOfflineGamePersistenceService>();
			await offlineGamePersistenceService.DeleteAllGames(OfflineGameType.Challenge);

			var offlineChallengeFactory = ScreenManager.Game.Services.GetService<IOfflineChallengeFactory>();
			var id = await offlineChallengeFactory.CreateGame(_offlineChallengeSpec);
			var challengeManagerFactory = ScreenManager.Game.Services.GetService<IChallengeManagerFactory>();
			_challengeManager = await challengeManagerFactory.LoadOfflineChallenge(OfflineGameType.Challenge, id);

			InitialiseNewGame();
		}

		/// <summary>
		/// Checks whether the challenge numbered one higher is unlocked. If it is locked, the whole
		/// screen is exited. Otherwise its spec replaces the current one before the rebuild.
		/// </summary>
		private async void OnGameFinishedPopupNextStageClicked(ChallengeCompletePopup popup)
		{
			_navigationService.ExitScreen(popup);

			var nextChallengeNumber = _offlineChallengeSpec.ChallengeNumber + 1;
			var offlineChallengeSpecService = ScreenManager.Game.Services.GetService<IOfflineChallengeSpecService>();

			var offlineChallengeStatusService = ScreenManager.Game.Services.GetService<IOfflineChallengeStatusService>();
			var nextChallengeUnlocked = await offlineChallengeStatusService.IsChallengeUnlocked(nextChallengeNumber);
			if (!nextChallengeUnlocked)
			{
				_navigationService.ExitScreen(this);
			}
			else
			{
				_offlineChallengeSpec = await offlineChallengeSpecService.GetOfflineChallengeSpec(nextChallengeNumber);

				var offlineChallengeFactory = ScreenManager.Game.Services.GetService<IOfflineChallengeFactory>();
				var id = await offlineChallengeFactory.CreateGame(_offlineChallengeSpec);
				var challengeManagerFactory = ScreenManager.Game.Services.GetService<IChallengeManagerFactory>();
				_challengeManager = await challengeManagerFactory.LoadOfflineChallenge(OfflineGameType.Challenge, id);

				InitialiseNewGame();
			}
		}

		/// <summary>
		/// Exits the screen first, then uninitialises the current systems, then deletes stored
		/// challenge games.
		/// </summary>
		protected override async Task QuitGame()
		{
			_navigationService.ExitScreen(this);

			_gameSystems.UnInitialise();

			var offlineGamePersistenceService = ScreenManager.Game.Services.GetService<IOfflineGamePersistenceService>();
			await offlineGamePersistenceService.DeleteAllGames(OfflineGameType.Challenge);
		}

		/// <summary>
		/// Shows a confirmation popup. Only its button records the Quit result, closes the popup
		/// and awaits QuitGame.
		/// </summary>
		protected override void HandleQuitGame()
		{
			var quitPopup = new QuitGamePopup();
			quitPopup.ButtonClicked += async (sender, args) =>
			{
				AnalyticsHelper.TrackOfflineChallengeResult(_offlineChallengeSpec.ChallengeNumber.ToString(), ChallengeResult.Quit);

				_navigationService.ExitScreen(quitPopup);
				await QuitGame();
			};
			_navigationService.AddScreen(quitPopup);
		}

		/// <summary>
		/// Builds one EntityManager shared by every system, then awaits the dice roller setup
		/// before constructing the systems that depend on it.
		/// </summary>
		public async Task<GameSystems> CreateGame(IResolutionAwareFonts resolutionAwareFonts, IGuiRenderer guiRenderer, IChallengeManager challengeManager,
												  IEventAggregator eventAggregator, ContentManager content, GraphicsDevice graphicsDevice,
												  ChallengeGameUi challengeGameUi, INavigationService navigationService, ISoundEffectsService soundEffectsService)
		{
			var storageService = ScreenManager.Game.Services.GetService<IStorageService>();
			var settingsService = ScreenManager.Game.Services.GetService<ISettingsService>();

			var entityManager = new EntityManager();

			// Scoring follows the challenge's scorecard spec and is handed only to the UI system.
			IScoringService scoringService = new ScoringService(challengeManager.ScorecardSpec);
			DiceRollerManager diceRollerManager = await InitialiseDiceRollerManager(storageService, eventAggregator, content, graphicsDevice);

			var gameSystem = new GameSystem(entityManager, challengeManager, eventAggregator);
			// DiceArea wraps the challenge UI in an adapter, so the dice system reads its area
			// from that UI.
			var diceRollSystem = new DiceRollSystem(challengeManager.GameSpec.DiceDefinition, entityManager, diceRollerManager, eventAggregator, settingsService)
			{
				DiceArea = new ChallengeUiDiceAreaAdapter(challengeGameUi)
			};
			var humanPlayerSystem = new HumanPlayerSystem(entityManager, eventAggregator);
			var scorecardHelpPopupService = new ScorecardHelpPopupService(challengeManager.GameSpec.DiceDefinition,
				challengeManager.GameSpec.ScorecardDefinition, navigationService);
			var challengeUiSystem = new OfflineChallengeUiSystem(entityManager, challengeGameUi, scoringService, eventAggregator, navigationService,
				soundEffectsService, scorecardHelpPopupService);

			var gameSystems = new GameSystems(entityManager);
			// Four systems are registered, but the dice roll system is also the only input handler
			// and the only renderer added.
			gameSystems.AddSystems(gameSystem, diceRollSystem, humanPlayerSystem, challengeUiSystem);
			gameSystems.AddInputHandlers(diceRollSystem);
			gameSystems.AddRenderers(diceRollSystem);

			return gameSystems;
		}
	}
}
