/*
 * Builds and owns the control tree for the offline game setup. It uses a two-column grid with four
 * rows: the button bar, the title and the rules, dice and player-count selectors, a star-sized row
 * for the player controls, and a 72-pixel row for the start button. Button clicks are re-raised as
 * this class's own events, with this object as sender. The typed properties read and write the
 * radio groups and the four OfflinePlayerControl instances directly, so Initialise must be called
 * before any of them is used. Changing the player count shows or hides player controls.
 * UpdatePlayerDetailsLayout then places them in one full-width column or splits them across two
 * columns, depending on the measured height of the player row.
 */
using System;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using MonoGame.Extended;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using static Yaht3D.SharedGame.Resources.StyleGuide;
using Color = Microsoft.Xna.Framework.Color;
using GameRules = Yaht3D.SharedGame.Models.GameSetup.GameRules;

namespace Yaht3D.SharedGame.Screens.CreateOfflineGame
{
    public class CreateOfflineGameUi
    {
        private readonly ContentManager _content;
        private readonly GraphicsDevice _graphicsDevice;
        private readonly IResolutionAwareFonts _resolutionAwareFonts;
        private readonly ITextEntryPromptService _textEntryPromptService;
        private readonly ITextureRegionService _textureRegionService;
        private readonly IThemeService _themeService;

        /// <summary>
        /// The three radio groups below are created in Initialise. The properties of the same name
        /// proxy their SelectedValue.
        /// </summary>
        private RadioGroupControl2<GameRules> _gameTypeRadioControl;
        private RadioGroupControl2<NumOfSidesOnDice> _numSidesOfDiceRadioControl;
        private RadioGroupControl2<NumOfPlayers> _numOfPlayersRadioControl;
        private OfflinePlayerControl _playerOne;
        private OfflinePlayerControl _playerTwo;
        private OfflinePlayerControl _playerThree;
        private OfflinePlayerControl _playerFour;
        /// <summary>
        /// Stack 1 sits in column 0 of row 2 and stack 2 in column 1. Stack 2 is only visible in
        /// two-column mode.
        /// </summary>
        private StackPanel _playerDetailsStack1;
        private StackPanel _playerDetailsStack2;
        /// <summary>
        /// Kept so UpdatePlayerDetailsLayout can read its ActualHeight after the grid has been
        /// measured.
        /// </summary>
        private RowDefinition _playerDetailsRow;

        public event EventHandler StartButtonClicked;
        public event EventHandler HomeButtonClicked;
        public event EventHandler ProfileButtonClicked;
        public event EventHandler SettingsButtonClicked;
        public event EventHandler FeedbackButtonClicked;

        public CreateOfflineGameUi(IThemeService themeService, IResolutionAwareFonts resolutionAwareFonts, ITextEntryPromptService textEntryPromptService, ITextureRegionService textureRegionService, ContentManager content, GraphicsDevice graphicsDevice)
        {
            _themeService = themeService;
            _resolutionAwareFonts = resolutionAwareFonts;
            _textEntryPromptService = textEntryPromptService;
            _textureRegionService = textureRegionService;
            _content = content;
            _graphicsDevice = graphicsDevice;
        }

        public GameRules GameRules
        {
            get { return _gameTypeRadioControl.SelectedValue; }
            set { _gameTypeRadioControl.SelectedValue = value; }
        }

        public NumOfSidesOnDice NumOfSidesOnDice
        {
            get { return _numSidesOfDiceRadioControl.SelectedValue; }
            set { _numSidesOfDiceRadioControl.SelectedValue = value; }
        }

        public NumOfPlayers NumOfPlayers
        {
            get { return _numOfPlayersRadioControl.SelectedValue; }
            set { _numOfPlayersRadioControl.SelectedValue = value; }
        }

        /// <summary>
        /// Each property gets or sets the PlayerInfo held by one player control, with no copying
        /// done here.
        /// </summary>
        public PlayerInfo Player1Info { get { return _playerOne.PlayerInfo; } set { _playerOne.PlayerInfo = value; } }
        public PlayerInfo Player2Info { get { return _playerTwo.PlayerInfo; } set { _playerTwo.PlayerInfo = value; } }
        public PlayerInfo Player3Info { get { return _playerThree.PlayerInfo; } set { _playerThree.PlayerInfo = value; } }
        public PlayerInfo Player4Info { get { return _playerFour.PlayerInfo; } set { _playerFour.PlayerInfo = value; } }

        public Control RootControl { get; private set; }

        public void Initialise()
        {
            var buttonBar = UiFactory.MakeDefaultButtonBar(_content, BarButtons.Home | BarButtons.Profile | BarButtons.Settings | BarButtons.Feedback);
            buttonBar.HomeButtonClicked += (sender, args) => { HomeButtonClicked?.Invoke(this, EventArgs.Empty); };
            buttonBar.ProfileButtonClicked += (sender, args) => { ProfileButtonClicked?.Invoke(this, EventArgs.Empty); };
            buttonBar.SettingsButtonClicked += (sender, args) => { SettingsButtonClicked?.Invoke(this, EventArgs.Empty); };
            buttonBar.FeedbackButtonClicked += (sender, args) => { FeedbackButtonClicked?.Invoke(this, EventArgs.Empty); };
            // Row 0 holds both the bar and its bottom line, each spanning both columns.
            buttonBar.SetAttachedProperty("Row", 0);
            buttonBar.SetAttachedProperty("ColumnSpan", 2);
            var buttonBarBottomLine = UiFactory.MakeButtonBarBottomLine();
            buttonBarBottomLine.SetAttachedProperty("Row", 0);
            buttonBarBottomLine.SetAttachedProperty("ColumnSpan", 2);

            var screenTitle = UiFactory.MakePageTitle(_content, "OFFLINE GAME");

            var gameRulesHeading = UiFactory.MakeSectionHeading(_content, "GAME TYPE");
            gameRulesHeading.Margin = new Thickness(0, 14, 0, 0);
            _gameTypeRadioControl = UiFactory.MakeGameRulesRadioControl(_content);

            var diceSidesHeading = UiFactory.MakeSectionHeading(_content, "SIDES OF DICE");
            diceSidesHeading.Margin = new Thickness(0, 12, 0, 0);
            _numSidesOfDiceRadioControl = UiFactory.MakeNumSidesOnDiceRadioControl(_content);

            var numPlayersHeading = UiFactory.MakeSectionHeading(_content, "PLAYERS");
            numPlayersHeading.Margin = new Thickness(0, 12, 0, 0);

            // All four count buttons share the same width of 65 and the same text offset. They
            // fill the four columns of the UniformGrid in the order they are added.
            var oneRadio = UiFactory.MakeRadioButton("1");
            oneRadio.TextOffset = new Vector2(0f, -4f);
            oneRadio.Width = 65;

            var twoRadio = UiFactory.MakeRadioButton("2");
            twoRadio.Width = 65;
            twoRadio.TextOffset = new Vector2(0f, -4f);

            var threeRadio = UiFactory.MakeRadioButton("3");
            threeRadio.Width = 65;
            threeRadio.TextOffset = new Vector2(0f, -4f);

            var fourRadio = UiFactory.MakeRadioButton("4");
            fourRadio.Width = 65;
            fourRadio.TextOffset = new Vector2(0f, -4f);

            _numOfPlayersRadioControl = UiFactory.CreateRadioGroupControl<NumOfPlayers>(_content, new UniformGrid
            {
                Columns = 4
            });
            // Hooked up before any value is selected, so later selections, including those set
            // through the NumOfPlayers property, can update visibility and layout.
            _numOfPlayersRadioControl.SelectionChanged += OnNumPlayersChanged;
            _numOfPlayersRadioControl.Margin = new Thickness(0, 4, 0, 0);

            // Each button is tied to the NumOfPlayers value it returns as SelectedValue.
            _numOfPlayersRadioControl.AddRadioButton(oneRadio, NumOfPlayers.One);
            _numOfPlayersRadioControl.AddRadioButton(twoRadio, NumOfPlayers.Two);
            _numOfPlayersRadioControl.AddRadioButton(threeRadio, NumOfPlayers.Three);
            _numOfPlayersRadioControl.AddRadioButton(fourRadio, NumOfPlayers.Four);

            // Player 1 gets a 19-pixel top margin to separate it from the selectors above, and the
            // others get 6 pixels. UpdatePlayerDetailsLayout resets these margins on every pass.
            _playerOne = UiFactory.MakeOfflinePlayerControl(_content, _textEntryPromptService);
            _playerOne.HorizontalAlignment = HorizontalAlignment.Stretch;
            _playerOne.Margin = new Thickness(0, 19, 0, 0);
            _playerTwo = UiFactory.MakeOfflinePlayerControl(_content, _textEntryPromptService);
            _playerTwo.HorizontalAlignment = HorizontalAlignment.Stretch;
            _playerTwo.Margin = new Thickness(0, 6, 0, 0);
            _playerThree = UiFactory.MakeOfflinePlayerControl(_content, _textEntryPromptService);
            _playerThree.HorizontalAlignment = HorizontalAlignment.Stretch;
            _playerThree.Margin = new Thickness(0, 6, 0, 0);
            _playerFour = UiFactory.MakeOfflinePlayerControl(_content, _textEntryPromptService);
            _playerFour.HorizontalAlignment = HorizontalAlignment.Stretch;
            _playerFour.Margin = new Thickness(0, 6, 0, 0);

            _playerDetailsStack1 = new StackPanel();
            _playerDetailsStack2 = new StackPanel();

            _playerDetailsStack1.Margin = new Thickness(20, 0, 20, 0);
            _playerDetailsStack2.Margin = new Thickness(5, 0, 20, 0);

            // Both stacks share row 2, the star row that takes whatever height is left over.
            _playerDetailsStack1.SetAttachedProperty("Row", 2);
            _playerDetailsStack2.SetAttachedProperty("Row", 2);
            _playerDetailsStack2.SetAttachedProperty("Column", 1);

            var rulesAndSettingsBlock = new StackPanel();
            rulesAndSettingsBlock.Margin = new Thickness(20, 14, 20, 0);
            rulesAndSettingsBlock.SetAttachedProperty("Row", 1);
            rulesAndSettingsBlock.SetAttachedProperty("ColumnSpan", 2);

            rulesAndSettingsBlock.Items.Add(screenTitle);
            rulesAndSettingsBlock.Items.Add(gameRulesHeading);
            rulesAndSettingsBlock.Items.Add(_gameTypeRadioControl);
            rulesAndSettingsBlock.Items.Add(diceSidesHeading);
            rulesAndSettingsBlock.Items.Add(_numSidesOfDiceRadioControl);
            rulesAndSettingsBlock.Items.Add(numPlayersHeading);
            rulesAndSettingsBlock.Items.Add(_numOfPlayersRadioControl);

            var startButton = UiFactory.MakeMainButton(_content, "START GAME");
            startButton.SetAttachedProperty("Row", 3);
            startButton.SetAttachedProperty("ColumnSpan", 2);
            startButton.VerticalAlignment = VerticalAlignment.Top;
            startButton.Clicked += (sender, args) => { StartButtonClicked?.Invoke(this, EventArgs.Empty); };

            var grid = new Grid();
            _themeService.ApplyTheme(grid, StyleType.GameSetupScreen_RootGrid);
            grid.RowDefinitions.Add(RowDefinition.CreateAutoRow());
            // Row 1 is an Auto row for the selectors. Row 2, the star row, receives the remaining
            // height, and it is the height measured in UpdatePlayerDetailsLayout.
            grid.RowDefinitions.Add(new RowDefinition(GridUnitType.Auto, 1));
            _playerDetailsRow = new RowDefinition(GridUnitType.Star, 1);
            grid.RowDefinitions.Add(_playerDetailsRow);
            // Row just for the start button to sit in
            grid.RowDefinitions.Add(new RowDefinition(GridUnitType.Pixel, 72));
            // Two equal star columns, so in two-column mode each player stack gets half the width.
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Star, 1));
            grid.Items.Add(buttonBar);
            grid.Items.Add(buttonBarBottomLine);
            grid.Items.Add(rulesAndSettingsBlock);
            grid.Items.Add(_playerDetailsStack1);
            grid.Items.Add(_playerDetailsStack2);
            grid.Items.Add(startButton);

            RootControl = grid;

            // Places the player controls once at build time, before any screen measurement. The
            // screen calls UpdateLayout again later.
            UpdatePlayerDetailsLayout();
        }

        // Called by the parent screen when the UI layout is updated
        public void UpdateLayout()
        {
            UpdatePlayerDetailsLayout();
        }

        /// <summary>
        /// First detaches all four player controls from both stacks, so no control is added twice.
        /// It then re-adds them in one of two arrangements and invalidates measurement so the grid
        /// lays out again.
        /// </summary>
        public void UpdatePlayerDetailsLayout()
        {
            SafeRemove(_playerDetailsStack1, _playerOne);
            SafeRemove(_playerDetailsStack1, _playerTwo);
            SafeRemove(_playerDetailsStack1, _playerThree);
            SafeRemove(_playerDetailsStack1, _playerFour);

            SafeRemove(_playerDetailsStack2, _playerOne);
            SafeRemove(_playerDetailsStack2, _playerTwo);
            SafeRemove(_playerDetailsStack2, _playerThree);
            SafeRemove(_playerDetailsStack2, _playerFour);

            // we actually only know our screen height after it has been measured, so we have to hard-code this check
            // we need at least the height does not equal 20 + 40 * num rows to see if there is room
            if (NumOfPlayers == NumOfPlayers.One || NumOfPlayers == NumOfPlayers.Two || _playerDetailsRow.ActualHeight > 20 + (int) NumOfPlayers * 40)
            {
                // Full-size, single-column mode. Stack 1 spans both columns and holds all four
                // controls in order. Hidden players stay in the stack because visibility is
                // handled in OnNumPlayersChanged.
                _playerOne.Margin = new Thickness(0, 19, 0, 0);
                _playerTwo.Margin = new Thickness(0, 6, 0, 0);
                _playerThree.Margin = new Thickness(0, 6, 0, 0);
                _playerFour.Margin = new Thickness(0, 6, 0, 0);

                _playerOne.UseCompactMode(false);
                _playerTwo.UseCompactMode(false);
                _playerThree.UseCompactMode(false);
                _playerFour.UseCompactMode(false);

                _playerDetailsStack1.Margin = new Thickness(20, 0, 20, 0);

                _playerDetailsStack1.Items.Add(_playerOne);
                _playerDetailsStack1.Items.Add(_playerTwo);
                _playerDetailsStack1.Items.Add(_playerThree);
                _playerDetailsStack1.Items.Add(_playerFour);

                _playerDetailsStack1.SetAttachedProperty("ColumnSpan",2);

                // hide the stack and measure to recalculate the layout
                _playerDetailsStack2.IsVisible = false;
            }
            else
            {
                // Compact two-column mode. Players 1 and 3 go in the left stack and players 2 and
                // 4 in the right. Player 2 gets the same 19-pixel top margin as player 1 so the
                // two rows line up.
                _playerDetailsStack1.Margin = new Thickness(20, 0, 5, 0);

                _playerOne.Margin = new Thickness(0, 19, 0, 0);
                _playerTwo.Margin = new Thickness(0, 19, 0, 0);
                _playerThree.Margin = new Thickness(0, 6, 0, 0);
                _playerFour.Margin = new Thickness(0, 6, 0, 0);

                _playerOne.UseCompactMode(true);
                _playerTwo.UseCompactMode(true);
                _playerThree.UseCompactMode(true);
                _playerFour.UseCompactMode(true);

                _playerDetailsStack1.Items.Add(_playerOne);
                _playerDetailsStack2.Items.Add(_playerTwo);

                _playerDetailsStack1.Items.Add(_playerThree);
                _playerDetailsStack2.Items.Add(_playerFour);

                _playerDetailsStack1.SetAttachedProperty("ColumnSpan", 1);

                _playerDetailsStack2.IsVisible = true;
            }

            _playerDetailsStack1.InvalidateMeasure();
            _playerDetailsStack2.InvalidateMeasure();
            RootControl.InvalidateMeasure();
        }

        /// <summary>
        /// Removes only when the panel actually contains the control, so removing a control from a
        /// stack it is not in does nothing.
        /// </summary>
        private void SafeRemove(LayoutPanel panel, Control itemToRemove)
        {
            if (panel.Items.Contains(itemToRemove))
            {
                panel.Items.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Sets visibility from the new count: players up to the count are shown and the rest
        /// hidden. A value outside One to Four throws. If the sender is not the NumOfPlayers radio
        /// group, visibility is left alone, but the layout is still recomputed.
        /// </summary>
        private void OnNumPlayersChanged(object sender, EventArgs e)
        {
            var selectedRadioControl = sender as RadioGroupControl2<NumOfPlayers>;
            if (selectedRadioControl != null)
            {
                switch (selectedRadioControl.SelectedValue)
                {
                    case NumOfPlayers.One:
                        _playerOne.IsVisible = true;
                        _playerTwo.IsVisible = false;
                        _playerThree.IsVisible = false;
                        _playerFour.IsVisible = false;
                        break;
                    case NumOfPlayers.Two:
                        _playerOne.IsVisible = true;
                        _playerTwo.IsVisible = true;
                        _playerThree.IsVisible = false;
                        _playerFour.IsVisible = false;
                        break;
                    case NumOfPlayers.Three:
                        _playerOne.IsVisible = true;
                        _playerTwo.IsVisible = true;
                        _playerThree.IsVisible = true;
                        _playerFour.IsVisible = false;
                        break;
                    case NumOfPlayers.Four:
                        _playerOne.IsVisible = true;
                        _playerTwo.IsVisible = true;
                        _playerThree.IsVisible = true;
                        _playerFour.IsVisible = true;
                        break;
                    default:
                        throw new Exception(
                            $"Number of players not supported - {selectedRadioControl.SelectedValue}");
                }
            }

            // Runs after visibility is updated because the choice between one and two columns
            // depends on the new count.
            UpdatePlayerDetailsLayout();
        }
    }
}
