/*
 * Shows a player's final score on a background image: the name sits above a score that counts up
 * to the final value, with an optional new-high-score tag. The constructor builds a grid holding a
 * stacked name and score panel, plus the tag when isNewHighScore is set. Each OnUpdate advances
 * the AnimatedNumber toward the score and writes its current value into the score label.
 */
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;
using MonoGame.Extended;
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.UI
{
    public class FinalScoreBox : ContentControl
    {
        readonly Label _scoreLabel;
        readonly Label _playerNameLabel;
        readonly AnimatedNumber _animatedNumber = new AnimatedNumber(10);

        public FinalScoreBox(IResolutionAwareFonts resolutionAwareFonts, ITextureRegionService textureRegionService, string background, string playerName, int score, bool isNewHighScore)
        {
            // The label starts at "0" and reaches this target through repeated OnUpdate calls.
            _animatedNumber.TargetNumber = score;

            _playerNameLabel = new Label(playerName);
            // A negative Y offset lifts the drawn text, by 4 here and by 16 for the score, because
            // OnDraw adds TextOffset to the text position.
            _playerNameLabel.TextOffset = new Vector2(0, -4);
            _playerNameLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.WinnerBoxFont);
            _playerNameLabel.HorizontalAlignment = HorizontalAlignment.Centre;
            _playerNameLabel.VerticalAlignment = VerticalAlignment.Bottom;
            _playerNameLabel.SetAttachedProperty("Row", 0);

            _scoreLabel = new Label("0");
            _scoreLabel.TextOffset = new Vector2(0, -16);
            _scoreLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.ScoreBoxFont);
            _scoreLabel.HorizontalAlignment = HorizontalAlignment.Stretch;
            _scoreLabel.HorizontalTextAlignment = HorizontalAlignment.Centre;
            _scoreLabel.SetAttachedProperty("Row", 1);

            var panel = new StackPanel
            {
                Spacing = 0,
                Margin = new Thickness(0, 15, 0, 0),
                Items =
                    {
                        _playerNameLabel,
                        _scoreLabel
                    }
            };

            var grid = new Grid
            {
                BackgroundRegion = textureRegionService.GetX1TextureRegion(background),
                Items =
                {
                    panel,
                }
            };

            if (isNewHighScore)
            {
                var highScoreTag = new ImageControl();
                highScoreTag.BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/high-score-tag");
                // The negative top margin pulls the tag 13 units upward relative to the grid's top
                // edge.
                highScoreTag.Margin = new Thickness(0, -13, 0, 0);
                highScoreTag.HorizontalAlignment = HorizontalAlignment.Centre;
                grid.Items.Add(highScoreTag);
            }

            Content = grid;
        }

        public Microsoft.Xna.Framework.Color WinnerBoxColor
        {
            get => _playerNameLabel.TextColor;
            set => _playerNameLabel.TextColor = value;
        }

        public Microsoft.Xna.Framework.Color ScoreBoxColor
        {
            get => _scoreLabel.TextColor;
            set => _scoreLabel.TextColor = value;
        }

        protected override void OnUpdate(IGuiContext context, float dt)
        {
            _animatedNumber.Update(dt);
            // The label's Content changes only when the displayed number changes, since
            // ContentControl ignores an assigned value equal to the current one.
            _scoreLabel.Content = _animatedNumber.CurrentNumber.ToString();

            base.OnUpdate(context, dt);
        }
    }
}
