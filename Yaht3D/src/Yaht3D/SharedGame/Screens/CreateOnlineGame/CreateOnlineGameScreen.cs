/*
 * Drives the online-game setup screen. LoadContent resolves services from the game's service
 * container, builds the setup UI and routes its button events to screen handlers. It then wakes
 * the matchmaking manager and asks it for its challenge list. Pressing start first awaits
 * UpdateDataFromUI, then subscribes to ChallengeStarted and asks for a match whose short code
 * depends on the configured game rules. When a challenge starts, the handler unsubscribes itself,
 * loads that online challenge by id through the challenge manager factory and starts it. Leaving
 * through the back button also removes the ChallengeStarted subscription.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Yaht3D.GameSparksIntegration;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.Screens.Game;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.CreateOnlineGame
{
    internal class CreateOnlineGameScreen : Yaht3DGameScreen
    {
        private IGameSparksManager _gameSparksManager;
        private ITextToTextureService _textToTextureService;
        private IGameConfigurationService _gameConfigurationService;
        private IStorageService _storageService;
        private IChallengeManagerFactory _challengeManagerFactory;
        private ISettingsService _settingsService;

        private CreateOnlineGameUi _ui;

        public override string ScreenName => nameof(CreateOnlineGameScreen);

        public override void LoadContent()
        {
            base.LoadContent();

            // Must run before the UI is built and before any handler below uses a service field,
            // because those fields stay null until this call fills them.
            LoadDependencies();

            _ui = new CreateOnlineGameUi(Content, ScreenManager.GraphicsDevice, _resolutionAwareFonts, _themeService);
            _ui.Initialise();

            _ui.StartButtonClicked += OnStartButtonClicked;
            _ui.HomeButtonClicked += (sender, args) => OnHomeButtonClicked();
            _ui.ProfileButtonClicked += (sender, args) => OnProfileButtonClicked();
            _ui.SettingsButtonClicked += (sender, args) => OnSettingsButtonClicked();

            CreateUiManager(_ui.RootControl);

            UpdateUIFromData();

            // The manager is woken here and again on every start press, so it is brought up before
            // both ListChallenges and FindMatch.
            _gameSparksManager.Awake();
            _gameSparksManager.ListChallenges();
        }

        protected override async void OnBackButton()
        {
            await UpdateDataFromUI();
            // Detached before the screen closes, so a match found after leaving does not call
            // OnChallengeStarted on a screen that is gone.
            _gameSparksManager.ChallengeStarted -= OnChallengeStarted;
            base.OnBackButton();
        }

        private async void OnStartButtonClicked(object sender, EventArgs e)
        {
            await UpdateDataFromUI();

            _gameSparksManager.Awake();
            // Removing before adding keeps at most one subscription. Pressing start twice would
            // otherwise attach the handler twice, and it would run twice when the challenge
            // starts.
            _gameSparksManager.ChallengeStarted -= OnChallengeStarted;
            _gameSparksManager.ChallengeStarted += OnChallengeStarted;
            
            // Starts empty. Rules other than the two cases below leave it empty, and FindMatch is
            // still called with that value.
            string matchShortCode = string.Empty;
            switch (_gameConfigurationService.OnlineConfiguration.GameRules)
            {
                case Models.GameSetup.GameRules.Yacht:
                    matchShortCode = "matchYacht";
                    break;
                case Models.GameSetup.GameRules.Yahtzee:
                    matchShortCode = "matchYahtzee";
                    break;
            }
            _gameSparksManager.FindMatch(matchShortCode);
        }

        private void OnBackButtonClicked(object sender, EventArgs e)
        {
            OnBackButton();
        }

        private async void OnChallengeStarted(object sender, GameData e)
        {
            // Unsubscribed first, so only the first ChallengeStarted after a search goes on to
            // load and start a challenge.
            _gameSparksManager.ChallengeStarted -= OnChallengeStarted;
            
            // The challenge id carried in the event data picks the online challenge to load, and
            // Start is awaited only after loading has completed.
            var challengeManager = await _challengeManagerFactory
                .LoadOnlineChallenge(e.ChallengeId);
            await challengeManager.Start();

            var gameSystemsFactory = new OnlineGameSystemsFactory(_storageService, _settingsService);
        }

        private void UpdateUIFromData()
        {
        }

        private async Task UpdateDataFromUI()
        {
        }

        private void LoadDependencies()
        {
            _textToTextureService = ScreenManager.Game.Services.GetService<ITextToTextureService>();
            _gameConfigurationService = ScreenManager.Game.Services.GetService<IGameConfigurationService>();
            _gameSparksManager = ScreenManager.Game.Services.GetService<IGameSparksManager>();
            _storageService = ScreenManager.Game.Services.GetService<IStorageService>();
            _challengeManagerFactory = ScreenManager.Game.Services.GetService<IChallengeManagerFactory>();
            _settingsService = ScreenManager.Game.Services.GetService<ISettingsService>();
        }
    }
}
