/*
 * A score chip that shows "name - score" and animates the score towards each new target. Each
 * frame OnUpdate advances the AnimatedNumber, and the label is rebuilt only when the displayed
 * number changes. The current-player flag chooses which background and text colours are applied.
 * Those colours are copied at the moment IsCurrentPlayer is set or UpdateColors is called, so the
 * colour properties must be set first.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended.BitmapFonts;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.UI
{
    public class OfflinePlayerScoreControl : ContentControl
    {
        private Label _label;
        private Grid _rootPanel;
        private readonly AnimatedNumber _animatedNumber = new AnimatedNumber(25);
        private bool _isCurrentPlayer;
        private string _playerName;

        public Color CurrentPlayerBackgroundColor { get; set; }
        public Color CurrentPlayerTextColor { get; set; }

        public Color OtherPlayerBackgroundColor { get; set; }
        public Color OtherPlayerTextColor { get; set; }

        public OfflinePlayerScoreControl(
            IResolutionAwareFonts resolutionAwareFonts)
        {
            _label = new Label();
            _label.HorizontalAlignment = HorizontalAlignment.Stretch;
            _label.HorizontalTextAlignment = HorizontalAlignment.Centre;
            _label.VerticalAlignment = VerticalAlignment.Centre;
            _label.Font = resolutionAwareFonts.LoadFont(StyleGuide.PlayerScoreFont);

            _rootPanel = new Grid();
            _rootPanel.VerticalAlignment = VerticalAlignment.Stretch;
            _rootPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
            _rootPanel.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));
            _rootPanel.Items.Add(_label);
            Content = _rootPanel;
        }

        /// <summary>
        /// Only affects players who are not current. Changing it takes effect at the next label
        /// rebuild.
        /// </summary>
        public bool ShowInitialOnly { get; set; }
        protected override void OnUpdate(IGuiContext context, float dt)
        {
            // The label is only rebuilt when the rounded animated value moves, not on every frame.
            int lastValue = _animatedNumber.CurrentNumber;
            _animatedNumber.Update(dt);
            if (lastValue != _animatedNumber.CurrentNumber)
            {
                UpdateLabel();
            }
            base.OnUpdate(context, dt);
        }

        private void UpdateLabel()
        {
            // Abbreviation needs the flag set, a non-empty name and a player who is not current.
            // For example, "Player" with score 12 shows "P - 12", while the current player shows
            // "Player - 12".
            string displayName = ShowInitialOnly && !string.IsNullOrEmpty(_playerName) && !IsCurrentPlayer ? _playerName.Substring(0, 1) : _playerName;
            _label.Content = $"{displayName} - {_animatedNumber.CurrentNumber}";
        }

        public void SetPlayerName(string name)
        {
            _playerName = name;
            UpdateLabel();
        }

        public void SetScore(int score)
        {
            // Only the target changes here. The label still shows the current animated value,
            // which then moves towards the target in OnUpdate.
            _animatedNumber.TargetNumber = score;
            UpdateLabel();
        }

        public bool IsCurrentPlayer
        {
            get => _isCurrentPlayer;
            set
            {
                _isCurrentPlayer = value;
                UpdateColors();
                UpdateLabel();
            }
        }

        /// <summary>
        /// Public so that colour properties changed after IsCurrentPlayer can be applied again.
        /// </summary>
        public void UpdateColors()
        {
            if (_isCurrentPlayer)
            {
                _rootPanel.BackgroundColor = CurrentPlayerBackgroundColor;
                _label.TextColor = CurrentPlayerTextColor;
            }
            else
            {
                _rootPanel.BackgroundColor = OtherPlayerBackgroundColor;
                _label.TextColor = OtherPlayerTextColor;
            }
        }
    }
}
