/*
 * Renders one leaderboard row: the position on the left, the player name indented 24 beside it and
 * the score right-aligned, all vertically centred in a one-row grid. Rows flagged as below the cut
 * are taller, 23 against 17, and also hold a one-unit-high line stretched across the row. Colours
 * are applied afterwards through two setter methods and three properties, which write straight
 * through to the labels, the line and the grid.
 */
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.Leaderboards
{
    public class LeaderboardEntryControl : ContentControl
    {
        private readonly Label _positionLabel;
        private readonly Label _nameLabel;
        private readonly Label _scoreLabel;
        private readonly Box _cutLine;
        private readonly bool _isBelowCut;
        private readonly Grid _rootGrid;

        public LeaderboardEntryControl(LeaderboardEntryModel model, bool isBelowCut, IResolutionAwareFonts resolutionAwareFonts)
        {
            // Kept so that SetCutBackgroundColor can tell which kind of row it is tinting.
            _isBelowCut = isBelowCut;

            HorizontalAlignment = HorizontalAlignment.Stretch;
            Margin = new MonoGame.Extended.Thickness(20, 0, 20, 0);

            _positionLabel = new Label(model.Position);
            _positionLabel.VerticalAlignment = VerticalAlignment.Centre;
            _positionLabel.VerticalTextAlignment = VerticalAlignment.Centre;
            _positionLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.LeaderboardPositionFont);
            _positionLabel.Margin = new MonoGame.Extended.Thickness(0, 2, 0, 0);

            _nameLabel = new Label(model.Name);
            _nameLabel.VerticalAlignment = VerticalAlignment.Centre;
            _nameLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.LeaderboardPlayerNameFont);
            _nameLabel.Margin = new MonoGame.Extended.Thickness(24, 2, 0, 0);

            _scoreLabel = new Label(model.Score);
            _scoreLabel.VerticalAlignment = VerticalAlignment.Centre;
            _scoreLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.LeaderboardScoreFont);
            _scoreLabel.HorizontalAlignment = HorizontalAlignment.Right;
            _scoreLabel.Margin = new MonoGame.Extended.Thickness(0, 2, 0, 0);

            // Stays null for rows above the cut. SetCutLineColor relies on this to skip them.
            _cutLine = null;
            if (isBelowCut)
            {
                _cutLine = new Box();
                _cutLine.Height = 1;
                _cutLine.HorizontalAlignment = HorizontalAlignment.Stretch;
            }

            _rootGrid = new Grid();
            // A below-cut row is 23 high and any other row is 17.
            _rootGrid.Height = isBelowCut ? 23 : 17;
            _rootGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Star, 1));
            // The line is added ahead of the labels, and only for below-cut rows.
            if (_cutLine != null)
            {
                _rootGrid.Items.Add(_cutLine);
            }
            _rootGrid.Items.Add(_positionLabel);
            _rootGrid.Items.Add(_nameLabel);
            _rootGrid.Items.Add(_scoreLabel);

            Content = _rootGrid;
        }

        public void SetCutBackgroundColor(Color color)
        {
            // Below-cut rows get the colour scaled by 0.1. Color multiplication scales every
            // channel including alpha, so the tint is faint and mostly transparent. All other rows
            // are set back to transparent.
            _rootGrid.BackgroundColor = _isBelowCut 
                ? color * 0.1f 
                : Color.Transparent;
        }

        public void SetCutLineColor(Color color)
        {
            // Does nothing for rows above the cut, because they have no line.
            if (_cutLine != null)
            {
                _cutLine.FillColor = color;
            }
        }

        /// <summary>
        /// Each colour property reads and writes the label's own TextColor, so no separate value is
        /// stored.
        /// </summary>
        public Color PositionColor
        {
            get => _positionLabel.TextColor;
            set => _positionLabel.TextColor = value;
        }

        public Color NameColor
        {
            get => _nameLabel.TextColor;
            set => _nameLabel.TextColor = value;
        }

        public Color ScoreColor
        {
            get => _scoreLabel.TextColor;
            set => _scoreLabel.TextColor = value;
        }
    }
}
