/*
 * Builds a fixed 63 by 72 button that shows a challenge title above three star icons marking how
 * many stars were earned. The title and stars share one grid cell and are placed only by margins.
 * The title sits 10 px down, and the stars sit 41 px down at left offsets 9, 23 and 37, which puts
 * them 14 px apart. Earned stars are drawn fully opaque and the others at half opacity, and
 * SetStarColor can tint them further.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class ChallengeButtonControl : ButtonControl
    {
        private readonly Label _titleLabel;
        private readonly ImageControl _star1;
        private readonly ImageControl _star2;
        private readonly ImageControl _star3;
        private readonly int _numOfStars;

        public ChallengeButtonControl(string title, int numOfStars, ITextureRegionService textureRegionService,
            IResolutionAwareFonts resolutionAwareFonts)
        {
            _numOfStars = numOfStars;

            _titleLabel = new Label(title);
            _titleLabel.Margin = new Thickness(0, 10, 0, 0);
            _titleLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.ChallengeButtonTitleFont);
            _titleLabel.HorizontalAlignment = HorizontalAlignment.Centre;

            _star1 = new ImageControl();
            _star1.BackgroundRegion = textureRegionService.GetX1TextureRegion("Icons/star");
            _star1.Margin = new Thickness(9, 41, 0, 0);
            // Star n counts as earned when numOfStars is greater than n − 1. With numOfStars = 2,
            // stars 1 and 2 are opaque and star 3 is at 0.5. Zero or a negative count dims all
            // three, and any count above 3 acts like 3.
            _star1.Opacity = numOfStars>0 ? 1.0f : 0.5f;

            _star2 = new ImageControl();
            _star2.BackgroundRegion = textureRegionService.GetX1TextureRegion("Icons/star");
            _star2.Margin = new Thickness(23, 41, 0, 0);
            _star2.Opacity = numOfStars > 1 ? 1.0f : 0.5f;

            _star3 = new ImageControl();
            _star3.BackgroundRegion = textureRegionService.GetX1TextureRegion("Icons/star");
            _star3.Margin = new Thickness(37, 41, 0, 0);
            _star3.Opacity = numOfStars > 2 ? 1.0f : 0.5f;

            var contentPanel = new Grid();
            contentPanel.Items.Add(_titleLabel);
            contentPanel.Items.Add(_star1);
            contentPanel.Items.Add(_star2);
            contentPanel.Items.Add(_star3);

            BackgroundRegion = textureRegionService.GetX1TextureRegion("Buttons/9patch-challenge-complete-FIXED");
            Width = 63;
            Height = 72;
            Content = contentPanel;
        }

        public Color TitleColor
        {
            get { return _titleLabel.TextColor; }
            set { _titleLabel.TextColor = value; }
        }

        public void SetStarColor(Color starColor, Color noStarColor)
        {
            // Uses the same thresholds as the opacities set in the constructor, so colour and
            // dimming agree. Opacity is not touched here, so an unearned star keeps its 0.5
            // opacity as well as taking noStarColor.
            _star1.BackgroundColor = _numOfStars > 0 ? starColor : noStarColor;
            _star2.BackgroundColor = _numOfStars > 1 ? starColor : noStarColor;
            _star3.BackgroundColor = _numOfStars > 2 ? starColor : noStarColor;
        }
    }
}
