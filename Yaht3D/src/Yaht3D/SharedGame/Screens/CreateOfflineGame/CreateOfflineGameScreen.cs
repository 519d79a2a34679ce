/*
 * Lets the player set up an offline game by choosing the rules, the number of dice sides, the
 * player count and the details for each player, then starts it. LoadContent resolves services,
 * builds the CreateOfflineGameUi and fills it from the stored offline configuration. When the
 * start button is clicked, or back is pressed, the UI values are written back into that
 * configuration and saved. Starting then builds a PlayersDefinition and a GameSpec from the saved
 * configuration, creates the game, loads its challenge manager and pushes the game screen.
 */
using System;
using System.Threading.Tasks;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.Utilities;
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Screens.CreateOfflineGame
{
    internal class
        CreateOfflineGameScreen : BannerAdScreen
    {
        public override string ScreenName => "CreateOfflineGameScreen";
        public override string SoundTrack => StyleGuide.MenuMusic;

        private CreateOfflineGameUi _ui;
        /// <summary>
        /// Set once the first active Update has run the player layout. OnNavigatedBackToScreen
        /// clears it so the layout is worked out again after a return.
        /// </summary>
        private bool hasInitialisedLayoutForScreenSize;

        private ITextEntryPromptService _textEntryPromptService;
        private IGameConfigurationService _gameConfigurationService;
        private IChallengeManagerFactory _challengeManagerFactory;
        private IOfflineGameFactory _offlineGameFactory;
        private IThemeService _themeService;

        public override void LoadContent()
        {
            base.LoadContent();

            // Must run before the UI is built, because the constructor below takes _themeService
            // and _textEntryPromptService.
            LoadDependencies();

            _ui = new CreateOfflineGameUi(_themeService, _resolutionAwareFonts, _textEntryPromptService, _textureRegionService, Content, ScreenManager.GraphicsDevice);
            // Initialise creates the controls that the UI's properties read and write, so it has
            // to run before UpdateUIFromData.
            _ui.Initialise();

            _ui.StartButtonClicked += OnStartButtonClicked;
            _ui.HomeButtonClicked += (sender, args) => { OnHomeButtonClicked(); };
            _ui.ProfileButtonClicked += (sender, args) => { OnProfileButtonClicked(); };
            _ui.SettingsButtonClicked += (sender, args) => { OnSettingsButtonClicked(); };
            _ui.FeedbackButtonClicked += (sender, args) => { OnFeedbackButtonClicked(); };

            // The root grid becomes this screen's content, using 480 as the size argument that
            // SetContent takes.
            SetContent(_ui.RootControl, 480);

            // Loads the saved configuration into the controls. This only works after Initialise
            // and after the handlers above are attached.
            UpdateUIFromData();
        }

        protected override void LayoutUpdated()
        {
            base.LayoutUpdated();
            // Re-runs the player layout so it can switch between one and two columns when the
            // available height changes.
            _ui.UpdateLayout();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // We won't know our actual window size till this screen is actually being drawn and
            // given a size, so when we find out about it, we'll need to adjust accordingly.
            // We can't do it in LayoutUpdated as that is also called for popup screens
            // and ends up in a loop

            if(IsActive && !hasInitialisedLayoutForScreenSize)
            {
                // The flag is set before the layout call so this branch runs once per visit.
                hasInitialisedLayoutForScreenSize = true;
                _ui.UpdateLayout();
            }
        }

        /// <summary>
        /// The configuration is saved first, so the settings on screen are kept even if a later
        /// step fails. The game is then built from the saved copy rather than from the controls.
        /// </summary>
        private async void OnStartButtonClicked(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "StartGame");

            await UpdateDataFromUI();

            PrintPlayerInfo(_ui.Player1Info);
            PrintPlayerInfo(_ui.Player2Info);

            // After UpdateDataFromUI this holds the rules, dice sides, player count and PlayerInfo
            // objects just taken from the UI.
            var gameConfiguration = _gameConfigurationService.OfflineConfiguration;

            AnalyticsHelper.TrackNewOfflineGame(gameConfiguration.GameRules.ToString(),
                ((int)gameConfiguration.NumOfPlayers).ToString(),
                gameConfiguration.NumOfSidesOnDice.ToString());

            // Player 1 is always added. Player n is added only when (int)NumOfPlayers exceeds n −
            // 1. For example, a value of 3 adds players "1", "2" and "3" and skips Player4.
            PlayersDefinition playersDefinition = new PlayersDefinition();
            AddPlayerDetails(gameConfiguration.Player1, playersDefinition, "1", addPlayer: true);
            AddPlayerDetails(gameConfiguration.Player2, playersDefinition, "2", addPlayer: (int)gameConfiguration.NumOfPlayers > 1);
            AddPlayerDetails(gameConfiguration.Player3, playersDefinition, "3", addPlayer: (int)gameConfiguration.NumOfPlayers > 2);
            AddPlayerDetails(gameConfiguration.Player4, playersDefinition, "4", addPlayer: (int)gameConfiguration.NumOfPlayers > 3);

            // The rules enum is passed by its name string, and the dice sides are passed as their
            // enum value.
            GameSpec gameSpec = GameSpecFactory.MakeGameSpecForNamedGame(gameConfiguration.GameRules.ToString(), gameConfiguration.NumOfSidesOnDice, playersDefinition);

            // CreateGame returns an id. The id is then used to load the game as a PassNPlay
            // offline challenge.
            string challengeId = await _offlineGameFactory.CreateGame(gameSpec);
            var challengeManager = await _challengeManagerFactory.LoadOfflineChallenge(OfflineGameType.PassNPlay, challengeId);

            // Pushes the game screen on top of this one. This screen stays on the stack, which is
            // why OnNavigatedBackToScreen exists.
            _navigationService.AddScreen(new OfflineGame.OfflineGameScreen(challengeManager));
        }

        /// <summary>
        /// Adds nothing when addPlayer is false. Otherwise it appends one PlayerDetails with the
        /// given id. A computer player's name comes from its difficulty, such as "AI (HARD)", and
        /// any name the player typed is ignored. PlayerType and ComputerDifficulty are stored as
        /// their enum names.
        /// </summary>
        private static void AddPlayerDetails(PlayerInfo playerInfo, System.Collections.Generic.List<Yaht3D.SharedGame.Models.InGame.PlayerDetails> playerDetailsList, string playerId, bool addPlayer)
        {
            if (!addPlayer)
                return;

            var playerDetails = new Yaht3D.SharedGame.Models.InGame.PlayerDetails
            {
                Id = playerId,
                Name = playerInfo.PlayerType ==  PlayerType.Computer
                    ? $"AI ({GetAiPlayerName(playerInfo.ComputerDifficulty)})"
                    : playerInfo.Name,
                PlayerType = playerInfo.PlayerType.ToString(),
                ComputerDifficulty = playerInfo.ComputerDifficulty.ToString()
            };
            playerDetailsList.Add(playerDetails);
        }

        private void LoadDependencies()
        {
            _textEntryPromptService = ScreenManager.Game.Services.GetService<ITextEntryPromptService>();
            _gameConfigurationService = ScreenManager.Game.Services.GetService<IGameConfigurationService>();
            _challengeManagerFactory = ScreenManager.Game.Services.GetService<IChallengeManagerFactory>();
            _offlineGameFactory = ScreenManager.Game.Services.GetService<IOfflineGameFactory>();
            _themeService = ScreenManager.Game.Services.GetService<IThemeService>();
        }

        /// <summary>
        /// Maps Easy, Medium and Hard to "EASY", "MED" and "HARD". Any other value falls through to
        /// the exception, which also stops game creation in OnStartButtonClicked.
        /// </summary>
        private static string GetAiPlayerName(Difficulty computerDifficulty)
        {
            switch(computerDifficulty)
            {
                case Difficulty.Easy:
                    return "EASY";
                case Difficulty.Medium:
                    return "MED";
                case Difficulty.Hard:
                    return "HARD";
            }

            throw new System.ComponentModel.InvalidEnumArgumentException();
        }

        private void PrintPlayerInfo(PlayerInfo info)
        {
            System.Text.StringBuilder playerInfo = new System.Text.StringBuilder();
            playerInfo.AppendLine($"{info.Name}");
            playerInfo.AppendLine($"{info.PlayerType}");
            playerInfo.AppendLine($"{info.ComputerDifficulty}");
        }

        /// <summary>
        /// Saves the current selections before leaving, so the next visit restores them.
        /// </summary>
        protected override async void OnBackButton()
        {
            await UpdateDataFromUI();
            base.OnBackButton();
        }

        /// <summary>
        /// The controls receive DeepClone results instead of the stored PlayerInfo objects. Edits
        /// made on the screen stay off the configuration until UpdateDataFromUI assigns them back.
        /// </summary>
        private void UpdateUIFromData()
        {
            var offlineGameConfiguration = _gameConfigurationService.OfflineConfiguration;

            _ui.Player1Info = offlineGameConfiguration.Player1.DeepClone();
            _ui.Player2Info = offlineGameConfiguration.Player2.DeepClone();
            _ui.Player3Info = offlineGameConfiguration.Player3.DeepClone();
            _ui.Player4Info = offlineGameConfiguration.Player4.DeepClone();

            _ui.GameRules = offlineGameConfiguration.GameRules;
            _ui.NumOfSidesOnDice = offlineGameConfiguration.NumOfSidesOnDice;
            // NumOfPlayers is set last, after all four player controls already hold their data.
            _ui.NumOfPlayers = offlineGameConfiguration.NumOfPlayers;
        }

        private async Task UpdateDataFromUI()
        {
            var offlineGameConfig = _gameConfigurationService.OfflineConfiguration;
            offlineGameConfig.GameRules = _ui.GameRules;
            offlineGameConfig.NumOfSidesOnDice = _ui.NumOfSidesOnDice;

            offlineGameConfig.NumOfPlayers = _ui.NumOfPlayers;
            // From here the configuration holds the same PlayerInfo instances the UI controls
            // expose, not clones.
            offlineGameConfig.Player1 = _ui.Player1Info;
            offlineGameConfig.Player2 = _ui.Player2Info;
            offlineGameConfig.Player3 = _ui.Player3Info;
            offlineGameConfig.Player4 = _ui.Player4Info;

            // Awaited so that the start and back handlers continue only after the save finishes.
            await _gameConfigurationService.SaveOfflineConfigurationAsync();
        }

        public override void OnNavigatedBackToScreen()
        {
            // Forces Update to recompute the player layout the next time this screen is active.
            this.hasInitialisedLayoutForScreenSize = false;
        }
    }
}
