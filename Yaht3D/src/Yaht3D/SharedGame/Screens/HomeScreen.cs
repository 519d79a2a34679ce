/*
 * Builds the home menu screen and routes each button to the screen or popup it opens. LoadContent
 * pulls services from the game's service container and lays out a five-row grid holding the logo,
 * the main buttons and a row of icon buttons. The offline and challenge handlers first look for a
 * saved game of their type. If it loads fully, a continue popup offers to resume or discard it;
 * otherwise every saved game of that type is deleted and the new-game screen opens. Draw renders
 * the UI into a render target at virtual resolution, then draws the background and that target
 * through the resolution transform. Continue-game row builders tag their buttons with a game id in
 * Name, so shared click handlers know which game to load or delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Gui;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Utilities;
using Yaht3D.SharedGame.Screens.OfflineGame;
using Yaht3D.SharedGame.Screens.ChallengeSelector;
using Yaht3D.SharedGame.Screens.TestDiceRoller;
using Yaht3D.SharedGame.Screens.CreateOnlineGame;
using Yaht3D.SharedGame.Screens.CreateOfflineGame;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Screens.ChallengeGame;
using Microsoft.AppCenter.Crashes;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.OfflineChallengeMode;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.ChallengeManagers;
using Color = Microsoft.Xna.Framework.Color;
using HorizontalAlignment = Yaht3D.SharedGame.UI.Core.HorizontalAlignment;
using VerticalAlignment = Yaht3D.SharedGame.UI.Core.VerticalAlignment;
using Yaht3D.SharedGame.UI;
using Polly;
using Yaht3D.SharedGame.Extensions;



namespace Yaht3D.SharedGame.Screens
{
    class HomeScreen : BannerAdScreen
    {
        /// <summary>
        /// Initial count 1, so only one action run through ExecuteInsideLock can be in progress at
        /// a time.
        /// </summary>
        private readonly SemaphoreSlim _buttonLock = new SemaphoreSlim(1);

        /// <summary>
        /// Receives both the continue button and the X button of every continue-game row as it is
        /// built.
        /// </summary>
        private readonly List<ButtonControl> _buttonsWithText = new List<ButtonControl>();
        /// <summary>
        /// Rows that MakeContinueGameList added to the root panel, kept so the next rebuild can
        /// remove them before adding fresh ones.
        /// </summary>
        private readonly List<LayoutPanel> _continueGameLayoutPanels = new List<LayoutPanel>();



        public override string ScreenName
        {
            get { return "HomeScreen"; }
        }

        public override string SoundTrack
        {
            get { return Resources.StyleGuide.MenuMusic; }
        }

        /// <summary>
        /// Filled in LoadContent from the game's service container; the click handlers and Update
        /// use them, so LoadContent must run first.
        /// </summary>
        IStorageService _storageService;
        IOfflineGamePersistenceService _offlineGamePersistenceService;
        IOfflineChallengeSpecService _offlineChallengeSpecService;
        IChallengeManagerFactory _challengeManagerFactory;
        ISettingsService _settingsService;
        IRateMyAppService _rateMyAppService;

        private LayoutPanel _rootLayoutPanel;
        FullScreenBackgroundRenderer _fullScreenBackgroundRenderer;

        /// <summary>
        /// Set on the first Update so the rate prompt is requested once per instance of this
        /// screen.
        /// </summary>
        private bool _hasDoneRateMePrompt;
        private bool _updatingList;
        /// <summary>
        /// Set after a saved offline game is deleted from its row, marking the continue list as out
        /// of date.
        /// </summary>
        private bool _reloadListOnNextUpdate;

        /// <summary>
        /// Service lookups come before base.LoadContent, and nothing here awaits, so all fields are
        /// set by the time the method returns. Each control picks its grid row through the "Row"
        /// attached property.
        /// </summary>
        public override async void LoadContent()
        {
            _storageService = ScreenManager.Game.Services.GetService<IStorageService>();
            _offlineGamePersistenceService = ScreenManager.Game.Services.GetService<IOfflineGamePersistenceService>();
            _challengeManagerFactory = ScreenManager.Game.Services.GetService<IChallengeManagerFactory>();
            _settingsService = ScreenManager.Game.Services.GetService<ISettingsService>();
            _rateMyAppService = ScreenManager.Game.Services.GetService<IRateMyAppService>();
            _offlineChallengeSpecService = ScreenManager.Game.Services.GetService<IOfflineChallengeSpecService>();
            var adService = ScreenManager.Game.Services.GetService<IAdvertManagerService>();

            base.LoadContent();

            // Sets the portrait virtual size that Draw's Resolution calls and
            // ResolutionHelper.ScaledVirtualResolution work against.
            Resolution.Init(ScreenManager.GraphicsDevice, ResolutionHelper.PortraitVirtualWidth, ResolutionHelper.PortraitVirtualHeight);
            _fullScreenBackgroundRenderer = new FullScreenBackgroundRenderer(Content, _textureRegionService, "Landing Page Texture");

            var titleLogo = new ImageControl
            {
                BackgroundRegion = _textureRegionService.GetX1TextureRegion("UI/title-logo"),
            };

            titleLogo.SetAttachedProperty("Row", 0);
            titleLogo.VerticalAlignment = VerticalAlignment.Centre;
            titleLogo.HorizontalAlignment = HorizontalAlignment.Centre;

            var playOfflineButton = UiFactory.MakeMainButton(Content, "PLAY OFFLINE");
            playOfflineButton.Width = 210;
            playOfflineButton.Height = 50;
            // Run through ExecuteInsideLock so extra taps while the saved-game lookup is still
            // awaiting are dropped instead of pushing a second screen.
            playOfflineButton.Clicked += async (sender, args) =>
                {
                    await ExecuteInsideLock(OnPlayOfflineButtonClick);
                };

            var playOnlineButton = UiFactory.MakeMainButton(Content, "PLAY ONLINE");
            playOnlineButton.Clicked += OnPlayOnlineButtonClick;

            var chooseChallengeButton = UiFactory.MakeMainButton(Content, "CHALLENGE");
            chooseChallengeButton.Width = 210;
            chooseChallengeButton.Height = 50;
            chooseChallengeButton.Clicked += OnChallengeButtonClick;

            var mainButtonsStackPanel = new StackPanel();
            mainButtonsStackPanel.SetAttachedProperty("Row", 1);
            mainButtonsStackPanel.Spacing = 8;
            // Only the offline and challenge buttons go into this stack, so these two are the ones
            // shown in row 1.
            mainButtonsStackPanel.Items.Add(playOfflineButton);
            mainButtonsStackPanel.Items.Add(chooseChallengeButton);

            var settingsButton = UiFactory.MakeHomeScreenLittleButton(Content, "Icons/settings");
            settingsButton.Clicked += OnSettingsButtonClicked;

            var profileButton = UiFactory.MakeHomeScreenLittleButton(Content, "Icons/profile");
            profileButton.Clicked += OnProfileButtonClicked;

            var highScoresButton = UiFactory.MakeHomeScreenLittleButton(Content, "Icons/stats");
            highScoresButton.Clicked += OnHighScoresButtonClicked;

            var storeButton = UiFactory.MakeHomeScreenLittleButton(Content, "Icons/store");
            storeButton.Clicked += OnShopButtonClicked;

            var littleButtonsStackPanel = new StackPanel();
            // Row 3 sits below row 2, which is the fixed 24-pixel spacer between the two button
            // groups.
            littleButtonsStackPanel.SetAttachedProperty("Row", 3);
            littleButtonsStackPanel.Orientation = Orientation.Horizontal;
            littleButtonsStackPanel.HorizontalAlignment = HorizontalAlignment.Centre;
            littleButtonsStackPanel.VerticalAlignment = VerticalAlignment.Top;
            littleButtonsStackPanel.Margin = new Thickness(0, 0, 0, 10);
            littleButtonsStackPanel.Spacing = 14;
            littleButtonsStackPanel.Items.Add(settingsButton);
            littleButtonsStackPanel.Items.Add(highScoresButton);
            littleButtonsStackPanel.Items.Add(storeButton);






            // The two Star rows share whatever height the Auto and Pixel rows leave, by weight 9
            // to 1. For example, with 500 units left over, the logo row gets 450 and the bottom
            // spacer 50.
            var rootLayoutPanel = new Grid();
            var titleLogoRow = new RowDefinition(GridUnitType.Star, 9d);
            var mainButtonsRow = new RowDefinition(GridUnitType.Auto, 0);
            var buttonsSpacer = new RowDefinition(GridUnitType.Pixel, 24);
            var littleButtonsRow = new RowDefinition(GridUnitType.Auto, 83);
            var bottomSpacer = new RowDefinition(GridUnitType.Star, 1d);

            rootLayoutPanel.RowDefinitions.AddRange(new[] { titleLogoRow, mainButtonsRow, buttonsSpacer, littleButtonsRow, bottomSpacer });

            rootLayoutPanel.Items.Add(titleLogo);
            rootLayoutPanel.Items.Add(mainButtonsStackPanel);
            rootLayoutPanel.Items.Add(littleButtonsStackPanel);
            _rootLayoutPanel = rootLayoutPanel;


            AdvertBackgroundColor = Color.Transparent;

            SetContent(_rootLayoutPanel, 400);
        }

        /// <summary>
        /// The base update runs first, then the rate prompt is requested once, on the first update
        /// after LoadContent has resolved _rateMyAppService.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (_hasDoneRateMePrompt == false)
            {
                _hasDoneRateMePrompt = true;
                _rateMyAppService.ShowPrompt();
            }
        }

        /// <summary>
        /// Empty override, so the back button does nothing on this screen instead of the base class
        /// behaviour.
        /// </summary>
        protected override void OnBackButton()
        {
        }


        /// <summary>
        /// Only the first PassNPlay id is checked. A null id list or an empty one both give a null
        /// id and go straight to the create screen.
        /// </summary>
        private async Task OnPlayOfflineButtonClick()
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "PlayOffline");
            var firstOfflineGameId = (await _offlineGamePersistenceService.GetAllGameIds(OfflineGameType.PassNPlay))?.FirstOrDefault();
            var continueGame = false;
            if (firstOfflineGameId != null)
            {
                try
                {
                    var gameData = await _offlineGamePersistenceService.LoadGame(OfflineGameType.PassNPlay, firstOfflineGameId);
                    var gameSpec = await _offlineGamePersistenceService.LoadGameSpec(OfflineGameType.PassNPlay, firstOfflineGameId);

                    if (gameData == null || gameSpec == null)
                    {
                        // Thrown into the method's own catch, so null results and load exceptions
                        // share one cleanup path.
                        throw new Exception("Error loading a saved game");
                    }

                    continueGame = true;
                }
                catch (Exception)
                {
                    // Deletes every PassNPlay game, not just the failed one, so the next tap finds
                    // nothing and starts a new game.
                    await _offlineGamePersistenceService.DeleteAllGames(OfflineGameType.PassNPlay);
                }
            }

            //if we are wanting to load a game
            if (continueGame)
            {
                // The popup is pushed as a screen. Yes reloads the same id through the challenge
                // manager factory; No deletes all PassNPlay games before opening the create
                // screen. Both run after this method has returned.
                var popup = new ContinueGamePopup();
                popup.YesClicked += async (s, args) =>
                {
                    var challengeManager = await _challengeManagerFactory.LoadOfflineChallenge(OfflineGameType.PassNPlay, firstOfflineGameId);
                    var screen = new OfflineGameScreen(challengeManager);
                    _navigationService.AddScreen(screen);
                };
                popup.NoClicked += async (s, args) =>
                {
                    await _offlineGamePersistenceService.DeleteAllGames(OfflineGameType.PassNPlay);
                    _navigationService.AddScreen(new CreateOfflineGameScreen());
                };
                _navigationService.AddScreen(popup);
            }
            else
            {
                _navigationService.AddScreen(new CreateOfflineGameScreen());
            }
        }

        /// <summary>
        /// Same flow as the offline handler, but for Challenge saves, and it also needs the
        /// challenge spec named by the saved game's Game value.
        /// </summary>
        private async void OnChallengeButtonClick(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Challenges");
            var firstOfflineGameId = (await _offlineGamePersistenceService.GetAllGameIds(OfflineGameType.Challenge))?.FirstOrDefault();
            var continueGame = false;
            if (firstOfflineGameId != null)
            {
                try
                {
                    var gameData = await _offlineGamePersistenceService.LoadGame(OfflineGameType.Challenge, firstOfflineGameId);
                    var gameSpec = await _offlineGamePersistenceService.LoadGameSpec(OfflineGameType.Challenge, firstOfflineGameId);
                    // gameData is used here before the null check, so a null gameData, or a Game
                    // value int.Parse rejects, throws and lands in the catch, which deletes all
                    // Challenge games.
                    var challengeSpec = await _offlineChallengeSpecService.GetOfflineChallengeSpec(int.Parse(gameData.Game));

                    if (gameData == null || challengeSpec == null || gameSpec == null)
                    {
                        throw new Exception("Error loading a saved game");
                    }

                    continueGame = true;
                }
                catch (Exception)
                {
                    await _offlineGamePersistenceService.DeleteAllGames(OfflineGameType.Challenge);
                }
            }

            //if we are wanting to load a game
            if (continueGame)
            {
                var popup = new ContinueGamePopup();
                popup.YesClicked += async (s, args) =>
                {
                    var challengeManager = await _challengeManagerFactory.LoadOfflineChallenge(OfflineGameType.Challenge, firstOfflineGameId);
                    // Game data is loaded again because the values read during the check were
                    // local to the try block.
                    var gameData = await _offlineGamePersistenceService.LoadGame(OfflineGameType.Challenge, firstOfflineGameId);
                    var challengeSpec = await _offlineChallengeSpecService.GetOfflineChallengeSpec(int.Parse(gameData.Game));
                    var screen = new ChallengeGameScreen(challengeManager, challengeSpec);
                    _navigationService.AddScreen(screen);
                };
                popup.NoClicked += async (s, args) =>
                {
                    await _offlineGamePersistenceService.DeleteAllGames(OfflineGameType.Challenge);
                    // After discarding, the challenge selector opens, the same screen used when no
                    // save exists.
                    _navigationService.AddScreen(new ChallengeSelectorScreen());
                };
                _navigationService.AddScreen(popup);
            }
            else
            {
                _navigationService.AddScreen(new ChallengeSelectorScreen());
            }
        }

        private void OnPlayOnlineButtonClick(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "PlayOnline");
            _navigationService.AddScreen(new CreateOnlineGameScreen());
        }

        /// <summary>
        /// Pushes the test dice roller screen without recording an analytics click.
        /// </summary>
        private void OnTestDiceRollerButtonClick(object sender, EventArgs e)
        {
            _navigationService.AddScreen(new TestDiceRollerGameScreen());
        }


        /// <summary>
        /// Each icon handler records a click under this screen's name before pushing its popup.
        /// </summary>
        private void OnSettingsButtonClicked(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Settings");

            _navigationService.AddScreen(new SettingsPopup());
        }

        private void OnProfileButtonClicked(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Profile");

            _navigationService.AddScreen(new ProfileScreen());
        }

        private void OnHighScoresButtonClicked(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "HighScores");

            _navigationService.AddScreen(new OfflineHighScoresPopup());
        }

        private void OnShopButtonClicked(object sender, EventArgs e)
        {
            AnalyticsHelper.TrackButtonClick(ScreenName, "Store");

            _navigationService.AddScreen(new StorePopup(false));
        }



        /// <summary>
        /// When shown as a popup, the back buffer is darkened by two thirds of TransitionAlpha; for
        /// example, alpha 0.9 gives a fade of 0.6.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (IsPopup)
            {
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2f / 3f);
            }

            var spriteBatch = ScreenManager.SpriteBatch;

            Resolution.FullViewport();
            var target = GetRenderTarget();

            //virtual resolution pass

            ScreenManager.GraphicsDevice.SetRenderTarget(target);
            // Cleared to transparent so, when the target is composited, only the UI's own pixels
            // cover the background.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null);
            UIManager?.Draw(spriteBatch);
            spriteBatch.End();

            // Returns to the back buffer before the background pass; the UI target is only
            // finished once its SpriteBatch.End has run.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            Resolution.BeginDraw();


            spriteBatch.Begin(SpriteSortMode.Deferred, null);
            // Drawn without the resolution transform, so the background covers the real screen
            // rather than the virtual area.
            _fullScreenBackgroundRenderer.Draw(spriteBatch);

            spriteBatch.End();


            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Resolution.TransformationMatrix);
            // The UI target is drawn at TransitionOffset through the resolution transform, so the
            // UI moves during transitions while the background stays fixed.
            spriteBatch.Draw(target, new Rectangle((int)TransitionOffset.X, (int)TransitionOffset.Y, ResolutionHelper.ScaledVirtualResolution.X, ResolutionHelper.ScaledVirtualResolution.Y), Color.White);

            spriteBatch.End();
        }

        /// <summary>
        /// Removes the rows from the previous build and clears the tracking list first, then adds
        /// one row per saved PassNPlay game, then one per online game.
        /// </summary>
        private async Task MakeContinueGameList(LayoutPanel rootLayoutPanel)
        {
            foreach (var panel in _continueGameLayoutPanels)
            {
                rootLayoutPanel.Items.Remove(panel);
            }
            _continueGameLayoutPanels.Clear();
            var offlineGames = await GetOfflineGames();

            var font = _resolutionAwareFonts.LoadFont(Resources.StyleGuide.GameFont20);

            // create a layout panel for each offline game
            foreach (var game in offlineGames)
            {
                // The game's ChallengeId becomes the Name of both row buttons, which is how the
                // click handlers find the game.
                var layoutPanel = MakeContinueOfflineGameButton(font, game.ChallengeId);
                rootLayoutPanel.Items.Add(layoutPanel);
                _continueGameLayoutPanels.Add(layoutPanel);
            }

            var onlineGames = await GetOnlineGames();
            //create a layout panel for each online game
            foreach (var onlineGame in onlineGames)
            {
                var layoutPanel = MakeContinueOnlineGameButton(font, onlineGame);
                rootLayoutPanel.Items.Add(layoutPanel);
                _continueGameLayoutPanels.Add(layoutPanel);
            }
        }

        /// <summary>
        /// A 280-wide row: a 240-wide continue button on the left and a 40-wide X button on the
        /// right, both named with challengeId.
        /// </summary>
        private LayoutPanel MakeContinueOfflineGameButton(BitmapFont font, string challengeId)
        {
            var panel = new Grid
            {
                Width = 280,
                Height = 40,
                HorizontalAlignment = HorizontalAlignment.Centre
            };

            var continueGameButton = new ButtonControl
            {
                Width = 240,
                Height = 40,
                Name = challengeId,
                HorizontalAlignment = HorizontalAlignment.Left,
                BackgroundColor = Color.Transparent
            };
            continueGameButton.Clicked += OnContinueGameButtonClick;

            var continueGameInnerGrid = new Grid();

            // Two 8-high labels in a 16-high stack, centred vertically in the 40-high button.
            var innerStackPanel = new StackPanel
            {
                Height = 16,
                Width = 240,
                VerticalAlignment = VerticalAlignment.Centre
            };

            var label = new TextBlockControl() { Text = "Continue Offline Game", Font = font, Height = 8, Width = 100 };
            innerStackPanel.Items.Add(label);
            var gameIdLabel = new TextBlockControl() { Text = challengeId, Font = font, Height = 8, Width = 100 };
            innerStackPanel.Items.Add(gameIdLabel);

            continueGameInnerGrid.Items.Add(innerStackPanel);

            continueGameButton.Content = continueGameInnerGrid;

            var surrenderButton = new ButtonControl
            {
                Width = 40,
                Height = 40,
                Content = "X",
                Font = font,
                Name = challengeId,
                HorizontalAlignment = HorizontalAlignment.Right,
                BackgroundColor = Color.Transparent
            };
            // The X button carries the same Name, so the surrender handler deletes the game this
            // row shows.
            surrenderButton.Clicked += OnSurrenderOfflineGameButtonClick;

            panel.Items.Add(continueGameButton);
            panel.Items.Add(surrenderButton);

            _buttonsWithText.Add(continueGameButton);
            _buttonsWithText.Add(surrenderButton);

            return panel;
        }

        /// <summary>
        /// Deletes only the PassNPlay game named by the clicked button, then flags the list for a
        /// reload rather than rebuilding it here.
        /// </summary>
        private async void OnSurrenderOfflineGameButtonClick(object sender, EventArgs e)
        {
            //rebuild our continue game
            await _offlineGamePersistenceService.DeleteGame(OfflineGameType.PassNPlay, ((ButtonControl)sender).Name);
            _reloadListOnNextUpdate = true;
        }

        /// <summary>
        /// Same layout as the offline row, but the button text is a plain string and the handlers
        /// are the online ones.
        /// </summary>
        private LayoutPanel MakeContinueOnlineGameButton(BitmapFont font, string challengeId)
        {
            var panel = new Grid
            {
                Width = 280,
                Height = 40,
                HorizontalAlignment = HorizontalAlignment.Centre
            };

            var continueGameButton = new ButtonControl();
            continueGameButton.Width = 240;
            continueGameButton.Height = 40;
            continueGameButton.Content = "Continue Online Game - " + challengeId;
            continueGameButton.Font = font;
            continueGameButton.Name = challengeId;
            continueGameButton.HorizontalAlignment = HorizontalAlignment.Left;
            continueGameButton.Clicked += OnContinueOnlineGameButtonClick;

            var surrenderButton = new ButtonControl();
            surrenderButton.Width = 40;
            surrenderButton.Height = 40;
            surrenderButton.Content = "X";
            surrenderButton.Font = font;
            surrenderButton.Name = challengeId;
            surrenderButton.HorizontalAlignment = HorizontalAlignment.Right;
            surrenderButton.Clicked += OnSurrenderOnlineGameButtonClick;

            panel.Items.Add(continueGameButton);
            panel.Items.Add(surrenderButton);

            _buttonsWithText.Add(continueGameButton);
            _buttonsWithText.Add(surrenderButton);

            return panel;
        }

        private async void OnSurrenderOnlineGameButtonClick(object sender, EventArgs e)
        {
        }

        private async void OnContinueOnlineGameButtonClick(object sender, EventArgs e)
        {
        }

        private async void OnContinueGameButtonClick(object sender, EventArgs e)
        {
            // The clicked button's Name is the saved game id, because both row buttons were named
            // with challengeId.
            var challengeManager = await _challengeManagerFactory.LoadOfflineChallenge(OfflineGameType.PassNPlay, ((ButtonControl)sender).Name);
            var screen = new OfflineGameScreen(challengeManager);
            _navigationService.AddScreen(screen);
        }

        private async Task<List<GameData>> GetOfflineGames()
        {
            // Gives the full saved data for every PassNPlay game; MakeContinueGameList reads each
            // ChallengeId.
            return await _offlineGamePersistenceService.GetAllGames(OfflineGameType.PassNPlay);
        }

        private async Task<List<string>> GetOnlineGames()
        {
            // Always yields an empty list, so MakeContinueGameList adds no online rows.
            await Task.CompletedTask;
            return new List<string>();
        }

        private async Task ExecuteInsideLock(Func<Task> action)
        {
            // A click that comes while the last one still runs is dropped, so it opens no second screen.
            if (!await _buttonLock.WaitAsync(0))
                return;
            // The release sits in finally, so an action that throws still frees the lock and later
            // clicks keep working. The lock covers only the awaited action, not popup callbacks
            // that run afterwards.
            try
            {
                await action();
            }
            finally
            {
                _buttonLock.Release();
            }
        }
    }
}
