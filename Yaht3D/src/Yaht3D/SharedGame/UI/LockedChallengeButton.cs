/*
 * A button for a locked challenge, showing a nine-patch background, the challenge title near the
 * top and a lock icon below it. Both children sit in a grid with no row or column definitions. The
 * colour properties pass through to the title text and the lock image.
 */
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using Microsoft.Xna.Framework.Graphics;

namespace Yaht3D.SharedGame.UI
{
    public class LockedChallengeButton : ButtonControl
    {
        readonly Label _titleLabel;
        readonly ImageControl _lockImage;

        public LockedChallengeButton(string title, IResolutionAwareFonts resolutionAwareFonts, ITextureRegionService textureRegionService)
        {
            // The background and the lock icon come from the texture region service at 1x scale.
            BackgroundRegion = textureRegionService.GetX1TextureRegion("Buttons/9patch-challenge-incomplete-FIXED");

            _titleLabel = new Label(title)
            {
                Margin = new Thickness(0, 10, 0, 0),
                Font = resolutionAwareFonts.LoadFont(StyleGuide.ChallengeButtonTitleFont),
                HorizontalAlignment = HorizontalAlignment.Centre,
            };

            _lockImage = new ImageControl()
            {
                Margin = new Thickness(0, 41, 0, 0),
                BackgroundRegion = textureRegionService.GetX1TextureRegion("Icons/lock"),
                HorizontalAlignment = HorizontalAlignment.Centre,
            };

            // With no definitions every child gets the whole grid area as its cell. The title and
            // icon therefore overlap, and their top margins of 10 and 41 pixels are what separate
            // them vertically.
            var challengeButtonGrid = new Grid();
            challengeButtonGrid.Items.Add(_titleLabel);
            challengeButtonGrid.Items.Add(_lockImage);

            Content = challengeButtonGrid;
        }

        public Microsoft.Xna.Framework.Color TitleColor
        {
            get => _titleLabel.TextColor;
            set => _titleLabel.TextColor = value;
        }

        /// <summary>
        /// The lock image is tinted through its BackgroundColor, not through a separate image
        /// colour.
        /// </summary>
        public Microsoft.Xna.Framework.Color LockImageColor
        {
            get => _lockImage.BackgroundColor;
            set => _lockImage.BackgroundColor = value;
        }
    }
}
