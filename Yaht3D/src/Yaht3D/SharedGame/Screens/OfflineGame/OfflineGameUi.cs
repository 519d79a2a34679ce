/*
 * Builds and drives the layout of the offline game screen: a six-row grid with advert space,
 * button bar, player scores, scorecard, dice tray and dice controls. A loading screen control
 * shares the same single cell of an outer grid. Clicks and presses from child controls are raised
 * again as this control's own events. Properties pass colours and button states through to the
 * children. AddPlayer and SetCurrentPlayer manage one score column per player, and UpdateShowAds
 * resizes the advert row from the measured layout, so it is only meaningful after layout has run.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.Interfaces;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Grid = Yaht3D.SharedGame.UI.Grid;
using RowDefinition = Yaht3D.SharedGame.UI.RowDefinition;

namespace Yaht3D.SharedGame.Screens.OfflineGame
{
    public class OfflineGameUi : ContentControl, IShowAds, IFadeOutLoadingScreen
    {
        private readonly IResolutionAwareFonts _resolutionAwareFonts;
        private readonly ITextureRegionService _textureRegionService;
        private readonly IScorecardUiFactory _scorecardUiFactory;
        private readonly ContentManager _content;
        private readonly IAdvertManagerService _advertManagerService;
        private readonly IDeferredParticleRenderer _deferredParticleRenderer;

        private Grid _playerScoresGrid;
        private RollButton _rollButton;
        private ButtonControl _scoreButton;
        private ScorecardControl _scorecard;
        private ButtonControl _revealButton;
        private Box _diceTrayArea;
        private LoadingScreenControl _loadingScreenControl;
        private DefaultButtonBar _buttonBar;
        private Box _bottomLine;
        private Box _advertBackground;
        private RowDefinition _advertRow;
        private Grid _uiGrid;
        private RowDefinition _playerScoresRow;
        private RowDefinition _mainContentRow;

        /// <summary>
        /// Player score controls keyed by player id. AddPlayer fills it with Dictionary.Add, so a
        /// duplicate id throws before the grid is changed.
        /// </summary>
        private readonly Dictionary<string, OfflinePlayerScoreControl> _playerScores =
            new Dictionary<string, OfflinePlayerScoreControl>();

        /// <summary>
        /// The column of each player in _playerScoresGrid, kept so SetCurrentPlayer can widen the
        /// current player's column.
        /// </summary>
        private readonly Dictionary<string, ColumnDefinition> _columnDefinitionByPlayerId =
            new Dictionary<string, ColumnDefinition>(); 

        public event EventHandler HomeButtonClicked;
        public event EventHandler ProfileButtonClicked;
        public event EventHandler RefreshButtonClicked;
        public event EventHandler SettingsButtonClicked;
        public event EventHandler RulesButtonClicked;
        public event EventHandler RollButtonClicked;
        public event EventHandler<ScorecardEntry> ScorecardEntryIconClicked;
        public event EventHandler<ScorecardEntry> ScoreClicked;
        public event EventHandler ScoreButtonClicked;
        public event EventHandler RevealButtonPressed;
        public event EventHandler RevealButtonReleased;

        /// <summary>
        /// Stores the services and then builds the whole control tree at once, so every child
        /// exists as soon as the constructor returns.
        /// </summary>
        public OfflineGameUi(IAdvertManagerService advertManagerService, IResolutionAwareFonts resolutionAwareFonts, ITextureRegionService textureRegionService,
            IScorecardUiFactory scorecardUiFactory, IDeferredParticleRenderer particleRenderer, ContentManager content, ScorecardSpec scorecardSpec,
            DiceDefinition diceDefinition, int numOfPlayers)
        {
            _advertManagerService = advertManagerService;
            _resolutionAwareFonts = resolutionAwareFonts;
            _textureRegionService = textureRegionService;
            _scorecardUiFactory = scorecardUiFactory;
            _deferredParticleRenderer = particleRenderer;
            _content = content;

            Initialise(scorecardSpec, diceDefinition, numOfPlayers);
        }

        /// <summary>
        /// Row indices attached to the children must match the order in which rows are added to
        /// _uiGrid further down: 1 button bar and bottom line, 2 player scores, 3 scorecard, 4 dice
        /// tray, 5 dice controls.
        /// </summary>
        private void Initialise(ScorecardSpec scorecardSpec, DiceDefinition diceDefinition, int numOfPlayers)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;

            // This is the only child of _uiGrid with no row property attached.
            _advertBackground = new Box
            {
                FillColor = Color.Black,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = UI.Core.VerticalAlignment.Stretch
            };

            // The flags pick five buttons for the bar. Each click is raised again with this as
            // sender and EventArgs.Empty.
            _buttonBar = UiFactory.MakeDefaultButtonBar(_content,
                BarButtons.Settings | BarButtons.Refresh | BarButtons.Rules | BarButtons.Profile | BarButtons.Home);
            _buttonBar.HomeButtonClicked += (sender, args) =>
            {
                HomeButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            _buttonBar.ProfileButtonClicked += (sender, args) =>
            {
                ProfileButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            _buttonBar.RefreshButtonClicked += (sender, args) =>
            {
                RefreshButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            _buttonBar.SettingsButtonClicked += (sender, args) =>
            {
                SettingsButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            _buttonBar.RulesButtonClicked += (sender, args) =>
            {
                RulesButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            _buttonBar.SetAttachedProperty(Grid.RowProperty, 1);

            _bottomLine = UiFactory.MakeButtonBarBottomLine();
            // The bottom line shares row 1 with the button bar.
            _bottomLine.SetAttachedProperty(Grid.RowProperty, 1);

            _playerScoresGrid = new Grid();
            // A single auto-height row. Columns are added one per player by AddPlayer.
            _playerScoresGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Auto, 1));
            _playerScoresGrid.SetAttachedProperty(Grid.RowProperty, 2);

            _scorecard = UiFactory.MakeScorecard(_scorecardUiFactory, scorecardSpec, diceDefinition, numOfPlayers, _deferredParticleRenderer);
            _scorecard.SetAttachedProperty(Grid.RowProperty, 3);
            // Scorecard events keep their original sender and args, unlike the button events,
            // which use this as sender.
            _scorecard.ScorecardEntryIconClicked += (sender, args) =>
            {
                ScorecardEntryIconClicked?.Invoke(sender, args);
            };
            _scorecard.ScoreClicked += (sender, args) =>
            {
                ScoreClicked?.Invoke(sender, args);
            };

            _diceTrayArea = new Box
            {
                VerticalAlignment = UI.Core.VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            _diceTrayArea.SetAttachedProperty(Grid.RowProperty, 4);

            _revealButton = UiFactory.MakeCirclePushButton(_content, "Icons/reveal");
            // The left and right margins cancel (17 + -17 = 0), so the button takes the same
            // horizontal space but is shifted 17 to the right inside its 61 px column.
            _revealButton.Margin = new MonoGame.Extended.Thickness(17, 0, -17, 0);
            _revealButton.HorizontalAlignment = UI.Core.HorizontalAlignment.Left;
            _revealButton.VerticalAlignment = UI.Core.VerticalAlignment.Centre;
            _revealButton.SetAttachedProperty(Grid.ColumnProperty, 0);
            // Both press and release are forwarded, so callers can act for as long as the button
            // is held. IsRevealButtonPressed reports the current state.
            _revealButton.Pressed += (sender, args) =>
            {
                RevealButtonPressed?.Invoke(this, EventArgs.Empty);
            };
            _revealButton.Released += (sender, args) =>
            {
                RevealButtonReleased?.Invoke(this, EventArgs.Empty);
            };

            _rollButton = UiFactory.MakeRollButton();
            _rollButton.SetAttachedProperty(Grid.ColumnProperty, 1);
            // A width of 0 with Stretch alignment leaves the roll button's width to its star
            // column.
            _rollButton.Width = 0;
            _rollButton.HorizontalAlignment = UI.Core.HorizontalAlignment.Stretch;
            _rollButton.VerticalAlignment = UI.Core.VerticalAlignment.Stretch;
            _rollButton.Clicked += (sender, args) =>
            {
                RollButtonClicked?.Invoke(this, EventArgs.Empty);
            };

            _scoreButton = UiFactory.MakeMainButton(_content, "SCORE");
            _scoreButton.SetAttachedProperty(Grid.ColumnProperty, 2);
            _scoreButton.Margin = new MonoGame.Extended.Thickness(10, 0, 20, 0);
            _scoreButton.HorizontalAlignment = UI.Core.HorizontalAlignment.Stretch;
            _scoreButton.VerticalAlignment = UI.Core.VerticalAlignment.Stretch;
            _scoreButton.Clicked += (sender, args) =>
            {
                ScoreButtonClicked?.Invoke(this, EventArgs.Empty);
            };
            
            var diceControlsRowGrid = new Grid
            {
                Margin = new MonoGame.Extended.Thickness(0, 7, 0, 9)
            };
            diceControlsRowGrid.SetAttachedProperty(Grid.RowProperty, 5);

            // Reveal takes a fixed 61 px, score a fixed 108 px, and roll gets the rest. For
            // example, in a 360 px row the roll column is 360 - 61 - 108 = 191.
            var colDefRevealButton = new ColumnDefinition(GridUnitType.Pixel, 61);
            var colDefRollButton = new ColumnDefinition(GridUnitType.Star, 1);
            var colDefScoreButton = new ColumnDefinition(GridUnitType.Pixel, 108);

            diceControlsRowGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));
            diceControlsRowGrid.ColumnDefinitions.AddRange(new[] { colDefRevealButton, colDefRollButton, colDefScoreButton });
            diceControlsRowGrid.Items.Add(_revealButton);
            diceControlsRowGrid.Items.Add(_rollButton);
            diceControlsRowGrid.Items.Add(_scoreButton);

            // Added to contentGrid after _uiGrid, in the same single cell, so it overlays the game
            // UI.
            _loadingScreenControl = UiFactory.MakeLoadingScreenControl();

            _uiGrid = new Grid();
            // Starts at 0 px; UpdateShowAds changes this height when the banner is shown or
            // hidden.
            _advertRow = new RowDefinition(GridUnitType.Pixel, 0);
            var buttonBarRow = RowDefinition.CreateAutoRow();
            var playerScoresRow = RowDefinition.CreateAutoRow();
            // The star row takes whatever height the fixed and auto rows leave. UpdateShowAds
            // reads its measured ActualHeight.
            _mainContentRow = new RowDefinition(GridUnitType.Star, 1);
            var diceTrayRow = new RowDefinition(GridUnitType.Pixel, 52);
            var diceControlsRow = new RowDefinition(GridUnitType.Pixel, 56);
            
            _uiGrid.RowDefinitions.Add(_advertRow);
            _uiGrid.RowDefinitions.Add(buttonBarRow);
            _uiGrid.RowDefinitions.Add(playerScoresRow);
            _uiGrid.RowDefinitions.Add(_mainContentRow);
            _uiGrid.RowDefinitions.Add(diceTrayRow);
            _uiGrid.RowDefinitions.Add(diceControlsRow);

            _uiGrid.Items.Add(_advertBackground);
            _uiGrid.Items.Add(_buttonBar);
            _uiGrid.Items.Add(_bottomLine);
            _uiGrid.Items.Add(_playerScoresGrid);
            _uiGrid.Items.Add(_scorecard);
            _uiGrid.Items.Add(_diceTrayArea);
            _uiGrid.Items.Add(diceControlsRowGrid);
            
            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1));
            contentGrid.Items.Add(_uiGrid);
            contentGrid.Items.Add(_loadingScreenControl);

            Content = contentGrid;
        }

        public Color DiceTrayColor
        {
            get
            {
                return _diceTrayArea.FillColor;
            }
            set
            {
                _diceTrayArea.FillColor = value;
            }
        }

        /// <summary>
        /// Sets the background of the whole _uiGrid, not just the scorecard control.
        /// </summary>
        public Color ScorecardBackgroundColor
        {
            get
            {
                return _uiGrid.BackgroundColor;
            }
            set
            {
                _uiGrid.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Spans from the bottom of the player scores grid to the top of the dice tray, so it
        /// covers the scorecard row. For example, scores at Y=80 with height 21 and the tray at
        /// Y=500 give Y=101 and height 399. It reads positions and sizes from the last layout pass.
        /// </summary>
        public Rectangle DiceArea
        {
            get
            {
                return new Rectangle(_playerScoresGrid.Position.X,
                                     _playerScoresGrid.Position.Y + _playerScoresGrid.ActualSize.Height,
                                     _playerScoresGrid.ActualSize.Width,
                                     _diceTrayArea.Position.Y - (_playerScoresGrid.Position.Y + _playerScoresGrid.ActualSize.Height));
            }
        }

        public RollButtonState RollButtonState
        {
            get
            {
                return _rollButton.RollButtonState;
            }
            set
            {
                _rollButton.RollButtonState = value;
            }
        }

        public bool IsScoreButtonEnabled
        {
            get
            {
                return _scoreButton.IsEnabled;
            }
            set
            {
                // Score and reveal only assign when the value changes; the roll button setter
                // below always assigns.
                if (_scoreButton.IsEnabled != value)
                {
                    _scoreButton.IsEnabled = value;
                }
            }
        }

        public bool IsRevealButtonEnabled
        {
            get
            {
                return _revealButton.IsEnabled;
            }
            set
            {
                if (_revealButton.IsEnabled != value)
                {
                    _revealButton.IsEnabled = value;
                }
            }
        }

        public bool IsRollButtonEnabled
        {
            get
            {
                return _rollButton.IsEnabled;
            }
            set
            {
                _rollButton.IsEnabled = value;
            }
        }

        /// <summary>
        /// Forwards to the scorecard with the column argument moved to the end, matching SetEntry's
        /// parameter order.
        /// </summary>
        public void SetScorecardEntry(string entry, int score, int column, bool isPossibleScore, bool isSelectedScore, bool isCurrentPlayer)
        {
            _scorecard.SetEntry(entry, score, isPossibleScore, isSelectedScore, isCurrentPlayer, column);
        }

        public bool IsLoadingFinished
        {
            get
            {
                return _loadingScreenControl.IsFinished;
            }
        }

        public bool IsLoadingFadeOutFinished
        {
            get
            {
                return _loadingScreenControl.IsFadeOutComplete;
            }
        }

        public bool IsRevealButtonPressed
        {
            get
            {
                return _revealButton.IsPressed;
            }
        }

        public void FadeOutLoadingScreen()
        {
            _loadingScreenControl.FadeOut();
        }

        public void UpdateShowAds()
        {
            // Only the Y component of the converted vector is used. The banner height in pixels
            // becomes a virtual height, is divided by the scaled value of 1, and 0.5 is added. For
            // example, a virtual 100 with a scale of 2 gives 50.5.
            var virtualBannerAdSize = Resolution.ToVirtual(new Vector2(0, _advertManagerService.GetBannerAdHeightInPixels()));
            var virtualBannerAdHeight = virtualBannerAdSize.Y;
            virtualBannerAdHeight = virtualBannerAdHeight / ResolutionHelper.GetScaledValue(1f) + 0.5f;

            // The current advert height is added back, so the test gives the same answer whether
            // or not the banner is already showing. For example, main 600, advert 0 and scorecard
            // minimum 500 leave 100 > 50.5, so the banner is shown. After that, main 549.5 plus
            // advert 50.5 still leaves 100.
            if (_mainContentRow.ActualHeight + _advertRow.ActualHeight - _scorecard.MinHeight > virtualBannerAdHeight)
            {
                _advertManagerService.ShowBanner();
                _advertRow.Height = new GridLength()
                {
                    GridUnitType = GridUnitType.Pixel,
                    Value = virtualBannerAdHeight
                };
            }
            else
            {
                // When there is not enough room the banner is hidden and the row collapses to 0
                // px, giving the height back to the main content row.
                _advertManagerService.HideBanner();
                _advertRow.Height = new GridLength()
                {
                    GridUnitType = GridUnitType.Pixel,
                    Value = 0
                };
            }
        }

        /// <summary>
        /// Each player gets a star column, and the column index is the current column count, so
        /// players fill columns left to right in call order. The score starts at 0. The control is
        /// created before the id is checked, but Dictionary.Add throws on a duplicate id before the
        /// grid is touched.
        /// </summary>
        public void AddPlayer(string id, string name)
        {
            var playerScoreControl = UiFactory.MakeOfflinePlayerScoreControl();
            playerScoreControl.HorizontalAlignment = UI.Core.HorizontalAlignment.Stretch;
            playerScoreControl.Height = 21;
            playerScoreControl.SetPlayerName(name);
            playerScoreControl.SetScore(0);
            playerScoreControl.SetAttachedProperty(Grid.ColumnProperty, _playerScoresGrid.ColumnDefinitions.Count);

            _playerScores.Add(id, playerScoreControl);

            var colDef = new ColumnDefinition(GridUnitType.Star, 1);

            _columnDefinitionByPlayerId[id] = colDef;
            _playerScoresGrid.ColumnDefinitions.Add(colDef);
            _playerScoresGrid.Items.Add(playerScoreControl);

            // Once a third player is added, every control, including the earlier ones, switches to
            // showing only the initial. Nothing here switches it back.
            if (_playerScores.Count > 2)
            {
                foreach (var playerScore in _playerScores.Values)
                {
                    playerScore.ShowInitialOnly = true;
                }
            }
        }

        public void UpdatePlayerScore(string id, int score)
        {
            // The indexer throws KeyNotFoundException for an id that AddPlayer never saw.
            _playerScores[id].SetScore(score);
        }

        /// <summary>
        /// Marks only the matching control as current. With more than two columns (these grow with
        /// _playerScores), every column is fixed at 60 px and the current player's column becomes
        /// star, so it takes the remaining width. InvalidateMeasure then asks for a new layout.
        /// With two or fewer players the columns stay equal stars. An unknown id leaves no player
        /// current, and with more than two columns the indexer throws after the widths have already
        /// been set to 60 px.
        /// </summary>
        public void SetCurrentPlayer(string id)
        {
            foreach (var playerScore in _playerScores)
            {
                playerScore.Value.IsCurrentPlayer = playerScore.Key == id;
            }

            if (_playerScoresGrid.ColumnDefinitions.Count > 2)
            {
                foreach (var colDef in _playerScoresGrid.ColumnDefinitions)
                {
                    colDef.Width = new GridLength(GridUnitType.Pixel, 60);
                }
                _columnDefinitionByPlayerId[id].Width = new GridLength(GridUnitType.Star, 1);
                _playerScoresGrid.InvalidateMeasure();
            }
        }
    }
}
