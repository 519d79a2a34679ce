/*
 * A single row for editing one offline player. It shows a name text box for humans or a difficulty
 * radio group for computers, with a toggle button on the right that switches the player type. The
 * PlayerInfo setter pushes the object's values into the controls through UpdateUi. The text,
 * selection and click handlers write edits straight back into that same object. Those handlers
 * dereference PlayerInfo, so it must be assigned before the user can interact with the row. The
 * name box and the radio group share the first grid column, and their visibility depends on the
 * player type, so only one is shown.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using MonoGame.Extended.TextureAtlases;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.PlatformAbstractions;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class OfflinePlayerControl : ContentControl
    {
        private readonly TextBox _playerNameTextBox;
        private readonly RadioGroupControl2<Difficulty> _computerStrengthRadioGroup;
        private readonly MultiStateToggleButtonControl<PlayerType> _playerTypeToggleButton;
        private readonly ITextureRegionService _textureRegionService;
        private PlayerInfo _playerInfo;
        /// <summary>
        /// Kept so compact mode can narrow the gap between the first and third columns.
        /// </summary>
        private ColumnDefinition _spacerColumn;
        /// <summary>
        /// Filled through out parameters by the factory, so compact mode can relabel each
        /// difficulty button.
        /// </summary>
        private ButtonControl _easyButton;
        private ButtonControl _medButton;
        private ButtonControl _hardButton;

        public OfflinePlayerControl(
            ContentManager content,
            IResolutionAwareFonts resolutionAwareFonts,
            ITextEntryPromptService textEntryPromptService,
            ITextureRegionService textureRegionService)
        {
            _textureRegionService = textureRegionService;

            // Construct the player name. This is a text box embedded within a wrapping
            // grid.
            _playerNameTextBox = UiFactory.MakeTextBox(content, textEntryPromptService);
            _playerNameTextBox.PlaceholderText = "INSERT NAME";
            _playerNameTextBox.Font = resolutionAwareFonts.LoadFont(StyleGuide.TextBoxFont);
            // Shares column 0 with the radio group. UpdateUi shows only one of them, depending on
            // the player type.
            _playerNameTextBox.SetAttachedProperty("Column", 0);
            _playerNameTextBox.TextChanged += OnPlayerNameChanged;

            _computerStrengthRadioGroup = UiFactory.MakeComputerStrengthRadioControl(content, out _easyButton, out _medButton, out _hardButton);
            _computerStrengthRadioGroup.SetAttachedProperty("Column", 0);
            _computerStrengthRadioGroup.SelectionChanged += OnComputerStrengthChanged;

            _playerTypeToggleButton = UiFactory.MakeMultiStateToggleButtonControl<PlayerType>();
            _playerTypeToggleButton.BackgroundRegion = _textureRegionService.GetX1TextureRegion("Buttons/circle-push-button");
            // Human is added first, so it is the toggle's initial state. Each click then
            // alternates Human, Computer, Human.
            _playerTypeToggleButton.AddState(new MultiStateToggleButtonState<PlayerType>(PlayerType.Human,
                                            _textureRegionService.GetX1TextureRegion("Icons/profile")));
            _playerTypeToggleButton.AddState(new MultiStateToggleButtonState<PlayerType> (PlayerType.Computer,
                                            _textureRegionService.GetX1TextureRegion("Icons/computer")));
            // The toggle is sized to exactly match its circular background texture.
            _playerTypeToggleButton.Width = _playerTypeToggleButton.BackgroundRegion.Width;
            _playerTypeToggleButton.Height = _playerTypeToggleButton.BackgroundRegion.Height;
            _playerTypeToggleButton.HorizontalAlignment = HorizontalAlignment.Right;
            _playerTypeToggleButton.Clicked += OnPlayerTypeToggleButtonClicked;
            // Holds the toggle in an auto-sized wrapper that sits in the third column of the row
            // grid.
            var playerTypeToggleButtonGrid = new Grid();
            playerTypeToggleButtonGrid.RowDefinitions.Add(RowDefinition.CreateAutoRow());
            playerTypeToggleButtonGrid.ColumnDefinitions.Add(new ColumnDefinition(GridUnitType.Auto, 1));
            playerTypeToggleButtonGrid.SetAttachedProperty("Column", 2);
            playerTypeToggleButtonGrid.Items.Add(_playerTypeToggleButton);

            var playerControlRowDef = RowDefinition.CreateAutoRow();

            var profileControlGrid = new Grid();
            profileControlGrid.RowDefinitions.Add(playerControlRowDef);

            var starCol = new ColumnDefinition(GridUnitType.Star, 1);
            // The 10-pixel default matches the non-compact width that UseCompactMode restores.
            _spacerColumn = new ColumnDefinition(GridUnitType.Pixel, 10);
            var autoCol = new ColumnDefinition(GridUnitType.Auto, 1);
            profileControlGrid.ColumnDefinitions.AddRange(starCol, _spacerColumn, autoCol);
            
            profileControlGrid.Items.Add(_playerNameTextBox);
            profileControlGrid.Items.Add(_computerStrengthRadioGroup);
            profileControlGrid.Items.Add(playerTypeToggleButtonGrid);

            this.Content = profileControlGrid;
        }

        public Color PressedTextBoxColor
        {
            get { return _playerNameTextBox.PressedBackgroundColor; }
            set { _playerNameTextBox.PressedBackgroundColor = value; }
        }

        public Color UnPressedTextBoxColor
        {
            get { return _playerNameTextBox.UnPressedBackgroundColor; }
            set { _playerNameTextBox.UnPressedBackgroundColor = value; }
        }

        public PlayerInfo PlayerInfo
        {
            get { return _playerInfo; }
            // Stores the caller's object itself, because PlayerInfo is a class, so every later
            // edit changes that object directly.
            set
            {
                _playerInfo = value;
                UpdateUi();
            }
        }

        /*
         * In order to get the UI to fit on smaller screens, we have to use 
         * compact mode to make the text smaller--i.e. "M" instead of "MED"
         */
        public void UseCompactMode(bool useCompactMode)
        {
            if (useCompactMode)
            {
                _spacerColumn.Width = new GridLength(GridUnitType.Pixel, 5);
                _easyButton.Content = "E";
                _medButton.Content = "M";
                _hardButton.Content = "H";
            }
            else
            {
                _spacerColumn.Width = new GridLength(GridUnitType.Pixel, 10);
                _easyButton.Content = "EASY";
                _medButton.Content = "MED";
                _hardButton.Content = "HARD";
            }
        }

        private void OnPlayerNameChanged(object sender, EventArgs e)
        {
            // Only acts if the sender is a TextBox, and copies its current text into the player's
            // name.
            var textbox = sender as TextBox;
            if (textbox != null)
            {
                PlayerInfo.Name = textbox.Text;
            }
        }

        private void OnComputerStrengthChanged(object sender, EventArgs e)
        {
            PlayerInfo.ComputerDifficulty = _computerStrengthRadioGroup.SelectedValue;
        }

        private void OnPlayerTypeToggleButtonClicked(object sender, EventArgs e)
        {
            // Relies on the toggle's Click having already advanced CurrentState before raising
            // Clicked, so this reads the new type. UpdateUi then refreshes which controls are
            // visible.
            PlayerInfo.PlayerType = _playerTypeToggleButton.CurrentState.Value;
            UpdateUi();
        }

        private void UpdateUi()
        {
            // SetState raises no CurrentStateChanged. When called from the click handler, the
            // state already matches, so nothing changes.
            _playerTypeToggleButton.SetState(PlayerInfo.PlayerType);
            _computerStrengthRadioGroup.IsVisible = PlayerInfo.PlayerType == PlayerType.Computer;
            // If this setter, or the text setter below, raises SelectionChanged or TextChanged,
            // the handlers only write back the values just read from PlayerInfo.
            _computerStrengthRadioGroup.SelectedValue = PlayerInfo.ComputerDifficulty;
            _playerNameTextBox.IsVisible = PlayerInfo.PlayerType == PlayerType.Human;
            _playerNameTextBox.Text = PlayerInfo.Name;
        }
    }
}
