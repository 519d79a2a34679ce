/*
 * Builds and owns the on-screen layout for a single-player challenge game, re-raising clicks from
 * its child controls as its own events for the code that drives the game. The constructor stores
 * the injected services and then runs Initialise. Initialise creates a grid of rows for the
 * advert, button bar, challenge bar, scorecard, dice tray and dice controls, and places the
 * loading screen in the same cell. After that, callers push state through properties and through
 * methods such as UpdatePlayerScore, SetScorecardEntry and UpdateShowAds, and read layout back
 * through DiceArea. UpdateShowAds uses the Resolution class to turn the banner's device-pixel
 * height into virtual units.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using Yaht3D.SharedGame.Interfaces;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.ChallengeGame
{
    public class ChallengeGameUi : ContentControl, IShowAds, IFadeOutLoadingScreen
    {
        private readonly IResolutionAwareFonts _resolutionAwareFonts;
        private readonly ITextureRegionService _textureRegionService;
        private readonly IScorecardUiFactory _scorecardUiFactory;
        private readonly ContentManager _content;
        private readonly IAdvertManagerService _advertManagerService;
        private readonly IDeferredParticleRenderer _deferredParticleRenderer;
        private Grid _uiGrid;
        private ButtonControl _revealButton;
        private AnimatedNumberLabel _scoreNumberLabel;
        private ChallengeProgressControl _challengeProgressControl;
        private Grid _challengeProgressGrid;
        private ScorecardControl _scorecard;
        private Box _diceTrayArea;
        private RollButton _rollButton;
        private ButtonControl _scoreButton;
        private LoadingScreenControl _loadingScreenControl;
        private RowDefinition _advertRow;
        private RowDefinition _mainContentRow;
        private Box _advertBackground;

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

        public ChallengeGameUi(IAdvertManagerService advertManagerService, IScorecardUiFactory scorecardUiFactory, IResolutionAwareFonts resolutionAwareFonts,
                               ITextureRegionService textureRegionService, IDeferredParticleRenderer particleRenderer,
                               ContentManager content, IThemeService themeService,
                               ScorecardSpec scorecardSpec, OfflineChallengeSpec offlineChallengeSpec)
        {
            _advertManagerService = advertManagerService;
            _resolutionAwareFonts = resolutionAwareFonts;
            _textureRegionService = textureRegionService;
            _scorecardUiFactory = scorecardUiFactory;
            _deferredParticleRenderer = particleRenderer;
            _content = content;
            // Initialise runs last because it builds controls from _content,
            // _resolutionAwareFonts, _scorecardUiFactory and _deferredParticleRenderer, which must
            // already be set.
            Initialise(themeService, scorecardSpec, offlineChallengeSpec);
        }

        /// <summary>
        /// Spans the gap between the bottom of the challenge bar and the top of the dice tray,
        /// which is the scorecard row: a bar at Y 50 with height 43 and a tray at Y 600 give a
        /// rectangle starting at Y 93 with height 507.
        /// </summary>
        public Rectangle DiceArea => new Rectangle(_challengeProgressGrid.Position.X,
                                                   _challengeProgressGrid.Position.Y + _challengeProgressGrid.ActualSize.Height,
                                                   _challengeProgressGrid.ActualSize.Width,
                                                   _diceTrayArea.Position.Y - (_challengeProgressGrid.Position.Y + _challengeProgressGrid.ActualSize.Height));

        public RollButtonState RollButtonState
        {
            get => _rollButton.RollButtonState;
            set => _rollButton.RollButtonState = value;
        }

        public bool IsScoreButtonEnabled
        {
            get => _scoreButton.IsEnabled;
            set
            {
                // Assigns only when the value differs, so repeated sets with the same value never
                // touch the button.
                if (_scoreButton.IsEnabled != value)
                {
                    _scoreButton.IsEnabled = value;
                }
            }
        }

        public bool IsRevealButtonEnabled
        {
            get => _revealButton.IsEnabled;
            set
            {
                if (_revealButton.IsEnabled != value)
                {
                    _revealButton.IsEnabled = value;
                }
            }
        }

        /// <summary>
        /// Unlike the score and reveal setters, this one always forwards the value to the roll
        /// button.
        /// </summary>
        public bool IsRollButtonEnabled
        {
            get => _rollButton.IsEnabled;
            set => _rollButton.IsEnabled = value;
        }

        /// <summary>
        /// Both loading flags come straight from the loading screen control, whose fade
        /// FadeOutLoadingScreen starts.
        /// </summary>
        public bool IsLoadingFinished => _loadingScreenControl.IsFinished;
        public bool IsLoadingFadeOutFinished => _loadingScreenControl.IsFadeOutComplete;
        public bool IsRevealButtonPressed => _revealButton.IsPressed;

        private void Initialise(IThemeService themeService, ScorecardSpec scorecardSpec, OfflineChallengeSpec offlineChallengeSpec)
        {
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            _advertBackground = new Box
            {
                FillColor = Color.Black,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            // Each bar button click is re-raised with this control as sender and empty args, so
            // subscribers never see the bar itself.
            var buttonBar = UiFactory.MakeDefaultButtonBar(_content, BarButtons.Home | BarButtons.Refresh | BarButtons.Profile | BarButtons.Settings | BarButtons.Rules);
            buttonBar.HomeButtonClicked += (sender, args) => { HomeButtonClicked?.Invoke(this, EventArgs.Empty); };
            buttonBar.ProfileButtonClicked += (sender, args) => { ProfileButtonClicked?.Invoke(this, EventArgs.Empty); };
            buttonBar.RefreshButtonClicked += (sender, args) => { RefreshButtonClicked?.Invoke(this, EventArgs.Empty); };
            buttonBar.SettingsButtonClicked += (sender, args) => { SettingsButtonClicked?.Invoke(this, EventArgs.Empty); };
            buttonBar.RulesButtonClicked += (sender, args) => { RulesButtonClicked?.Invoke(this, EventArgs.Empty); };
            // Rows are added to _uiGrid in index order further down: 0 advert, 1 button bar, 2
            // challenge bar, 3 scorecard, 4 dice tray, 5 dice controls; the bottom line shares row
            // 1 with the bar.
            buttonBar.SetAttachedProperty("Row", 1);

            var buttonBarBottomLine = UiFactory.MakeButtonBarBottomLine();
            buttonBarBottomLine.SetAttachedProperty("Row", 1);

            var playerScoreLabel = new Label("SCORE");
            playerScoreLabel.Font = _resolutionAwareFonts.LoadFont(StyleGuide.GameFont14);
            playerScoreLabel.Opacity = 0.70f;
            playerScoreLabel.HorizontalAlignment = HorizontalAlignment.Centre;
            playerScoreLabel.Margin = new Thickness(0, 2, 0, 0);
            _scoreNumberLabel = new AnimatedNumberLabel(20);
            _scoreNumberLabel.Font = _resolutionAwareFonts.LoadFont(StyleGuide.GameFont20);
            _scoreNumberLabel.HorizontalAlignment = HorizontalAlignment.Stretch;
            _scoreNumberLabel.HorizontalTextAlignment = HorizontalAlignment.Centre;
            _scoreNumberLabel.Margin = new Thickness(0, 12, 0, 0);

            var playerScorePanel = new Grid();
            themeService.ApplyTheme(playerScorePanel, StyleType.Challenge_PlayerScoreGrid);
            playerScorePanel.SetAttachedProperty("Column", 0);
            playerScorePanel.Items.Add(playerScoreLabel);
            playerScorePanel.Items.Add(_scoreNumberLabel);

            _challengeProgressControl = UiFactory.MakeChallengeProgressControl(_deferredParticleRenderer);
            // The D2 format pads to two digits, so challenge 7 gives "STAGE 07"; the same text is
            // reused as the loading screen label.
            _challengeProgressControl.StageName = $"STAGE {offlineChallengeSpec.ChallengeNumber:D2}";
            _challengeProgressControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            _challengeProgressControl.VerticalAlignment = VerticalAlignment.Stretch;
            _challengeProgressControl.SetAttachedProperty("Column", 1);
            _challengeProgressControl.MinValue = 0;
            // The bar runs from 0 to the three-star score, so a score equal to Star3Score reaches
            // its maximum; Star1Score and Star2Score are passed along as well.
            _challengeProgressControl.MaxValue = offlineChallengeSpec.Star3Score;
            _challengeProgressControl.Star1Score = offlineChallengeSpec.Star1Score;
            _challengeProgressControl.Star2Score = offlineChallengeSpec.Star2Score;
            _challengeProgressControl.Star3Score = offlineChallengeSpec.Star3Score;
            _challengeProgressGrid = new Grid();
            // Height 43 matches the 43-pixel challenge bar row; the first column is a fixed 87
            // pixels for the score panel and the progress control takes the rest.
            _challengeProgressGrid.Height = 43;
            _challengeProgressGrid.SetAttachedProperty("Row", 2);
            _challengeProgressGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));
            _challengeProgressGrid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Pixel, 87));
            _challengeProgressGrid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1));
            _challengeProgressGrid.Items.Add(playerScorePanel);
            _challengeProgressGrid.Items.Add(_challengeProgressControl);

            // Built from the scorecard spec and the challenge's dice definition and placed in row
            // 3, the star row that DiceArea measures.
            _scorecard = UiFactory.MakeScorecard(_scorecardUiFactory,
                                                 scorecardSpec,
                                                 offlineChallengeSpec.DiceDefinition,
                                                 1,
                                                 null);
            _scorecard.SetAttachedProperty("Row", 3);
            // These two events keep the scorecard's own sender, unlike the other events here,
            // which use this control as sender.
            _scorecard.ScorecardEntryIconClicked += (sender, args) => ScorecardEntryIconClicked?.Invoke(sender, args);
            _scorecard.ScoreClicked += (sender, args) => ScoreClicked?.Invoke(sender, args);

            // An empty box used only for its fill colour, exposed as DiceTrayColor, and for its
            // position, which DiceArea uses as its lower edge.
            _diceTrayArea = new Box() {VerticalAlignment = VerticalAlignment.Stretch,
                                       HorizontalAlignment = HorizontalAlignment.Stretch};
            _diceTrayArea.SetAttachedProperty("Row", 4);

            _revealButton = UiFactory.MakeCirclePushButton(_content,
                                                           "Icons/reveal");
            _revealButton.Margin = new Thickness(17,
                                                 0,
                                                 -17,
                                                 0);
            _revealButton.HorizontalAlignment = HorizontalAlignment.Left;
            _revealButton.VerticalAlignment = VerticalAlignment.Centre;
            _revealButton.SetAttachedProperty("Column", 0);
            // Press and release are forwarded as two separate events; IsRevealButtonPressed reads
            // the held state directly from the button.
            _revealButton.Pressed += (sender, args) => RevealButtonPressed?.Invoke(this, EventArgs.Empty);
            _revealButton.Released += (sender, args) => RevealButtonReleased?.Invoke(this, EventArgs.Empty);

            _rollButton = UiFactory.MakeRollButton();
            _rollButton.SetAttachedProperty("Column", 1);
            _rollButton.Width = 0;
            _rollButton.HorizontalAlignment = HorizontalAlignment.Stretch;
            _rollButton.VerticalAlignment = VerticalAlignment.Stretch;
            _rollButton.Clicked += (sender, args) => RollButtonClicked?.Invoke(this, EventArgs.Empty);

            _scoreButton = UiFactory.MakeMainButton(_content,
                                                    "SCORE");
            _scoreButton.SetAttachedProperty("Column", 2);
            _scoreButton.Margin = new Thickness(10,
                                                0,
                                                20,
                                                0);
            _scoreButton.HorizontalAlignment = HorizontalAlignment.Stretch;
            _scoreButton.VerticalAlignment = VerticalAlignment.Stretch;
            _scoreButton.Clicked += (sender,
                                     args) => ScoreButtonClicked?.Invoke(this,
                                                                         EventArgs.Empty);
            var controlPanelGrid = new Grid();
            // Inside the 56-pixel dice control row, the top 7 and bottom 9 margins leave 40 pixels
            // of height for the buttons; the columns are 61 pixels for reveal, the rest for roll
            // and 108 for score, matching the Column values set above.
            controlPanelGrid.Margin = new Thickness(0,
                                                    7,
                                                    0,
                                                    9);
            controlPanelGrid.SetAttachedProperty("Row", 5);
            var colDefRevealButton = new ColumnDefinition(GridUnitType.Pixel,
                                                          61);
            var colDefRollButton = new ColumnDefinition(GridUnitType.Star,
                                                        1);
            var colDefScoreButton = new ColumnDefinition(GridUnitType.Pixel,
                                                         108);

            controlPanelGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Star,
                                                                  1));
            controlPanelGrid.ColumnDefinitions.AddRange(new ColumnDefinition[]
                                                        {
                                                            colDefRevealButton,
                                                            colDefRollButton,
                                                            colDefScoreButton
                                                        });
            controlPanelGrid.Items.Add(_revealButton);
            controlPanelGrid.Items.Add(_rollButton);
            controlPanelGrid.Items.Add(_scoreButton);
            _loadingScreenControl = UiFactory.MakeLoadingScreenControl();
            _loadingScreenControl.ProgressLabel = _challengeProgressControl.StageName;

            _uiGrid = new Grid();
            // Starts at zero height; UpdateShowAds later sets it to the banner height or back to
            // zero.
            _advertRow = new RowDefinition(GridUnitType.Pixel,
                                           0d);
            // Sized by the button bar; every other row has a fixed height except _mainContentRow,
            // a star row that takes whatever height is left for the scorecard.
            var buttonBarRow = RowDefinition.CreateAutoRow();
            var challengeBarRow = new RowDefinition(GridUnitType.Pixel,
                                                    43d);
            _mainContentRow = new RowDefinition(GridUnitType.Star,
                                                1);
            var diceTrayRow = new RowDefinition(GridUnitType.Pixel,
                                                52d);
            var diceControlRow = new RowDefinition(GridUnitType.Pixel,
                                                   56d);

            _uiGrid.RowDefinitions.Add(_advertRow);
            _uiGrid.RowDefinitions.Add(buttonBarRow);
            _uiGrid.RowDefinitions.Add(challengeBarRow);
            _uiGrid.RowDefinitions.Add(_mainContentRow);
            _uiGrid.RowDefinitions.Add(diceTrayRow);
            _uiGrid.RowDefinitions.Add(diceControlRow);

            _uiGrid.Items.Add(_advertBackground);
            _uiGrid.Items.Add(buttonBar);
            _uiGrid.Items.Add(buttonBarBottomLine);
            _uiGrid.Items.Add(_challengeProgressGrid);
            _uiGrid.Items.Add(_scorecard);
            _uiGrid.Items.Add(_diceTrayArea);
            _uiGrid.Items.Add(controlPanelGrid);

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1));
            grid.Items.Add(_uiGrid);
            // Added after _uiGrid into the same single cell, so the loading screen is layered over
            // the full area with the main UI rather than beside it.
            grid.Items.Add(_loadingScreenControl);
            Content = grid;
        }

        public Color DiceTrayColor
        {
            get => _diceTrayArea.FillColor;
            set => _diceTrayArea.FillColor = value;
        }
        public Color ScorecardBackgroundColor
        {
            // Stored as the background colour of the whole _uiGrid, not of the scorecard control
            // alone.
            get => _uiGrid.BackgroundColor;
            set => _uiGrid.BackgroundColor = value;
        }

        public void SetScorecardEntry(string entry, int score, int column, bool isPossibleScore, bool isSelectedScore, bool isCurrentPlayer)
        {
            // Reorders the arguments: column moves from third place to last for the scorecard's
            // SetEntry.
            _scorecard.SetEntry(entry, score, isPossibleScore, isSelectedScore, isCurrentPlayer, column);
        }

        public void FadeOutLoadingScreen()
        {
            _loadingScreenControl.FadeOut();
        }
        public void UpdateShowAds()
        {
            // Turns the banner's device-pixel height into virtual units by running the point (0,
            // height) through Resolution.ToVirtual, which subtracts the viewport offset and
            // applies the inverse scale matrix; only Y is used.
            var virtualBannerAdSize = Resolution.ToVirtual(new Vector2(0, _advertManagerService.GetBannerAdHeightInPixels()));
            // Dividing by ResolutionHelper.GetScaledValue(1f) expresses the height per scaled
            // unit: if that returns 2, a virtual height of 100 becomes 50.5 after the 0.5f is
            // added, and the value stays a float.
            var virtualBannerAdHeight = virtualBannerAdSize.Y / ResolutionHelper.GetScaledValue(1f) + 0.5f;

            // The advert row's current height is added back because it was taken from the main
            // content row, so the left side is the room the scorecard would have beyond its
            // MinHeight with no banner. With main 400, advert 50 and MinHeight 380, the spare 70
            // exceeds a 50-unit banner, so it is shown.
            if (_mainContentRow.ActualHeight + _advertRow.ActualHeight - _scorecard.MinHeight > virtualBannerAdHeight)
            {
                _advertManagerService.ShowBanner();
                // A pixel-unit row makes the advert row exactly the banner height, leaving the
                // star row below to shrink.
                _advertRow.Height = new GridLength()
                {
                    GridUnitType = GridUnitType.Pixel,
                    Value = virtualBannerAdHeight
                };
            }
            else
            {
                // There is too little room, so the banner is hidden and the row collapses to zero,
                // leaving the scorecard all of the main content height.
                _advertManagerService.HideBanner();
                _advertRow.Height = new GridLength()
                {
                    GridUnitType = GridUnitType.Pixel,
                    Value = 0
                };
            }
        }

        public void AddPlayer(string id, string name)
        {
            // single player. Nothing to do.
        }

        public void UpdatePlayerScore(string id, int score)
        {
            // The id is ignored because only one player exists; the score drives both the animated
            // number and the progress bar.
            _scoreNumberLabel.Number = score;
            _challengeProgressControl.CurrentScore = score;
        }

        public void SetCurrentPlayer(string id)
        {
            // single player. Nothing to do.
        }
    }
}
