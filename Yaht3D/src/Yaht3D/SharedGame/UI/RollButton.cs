/*
 * Roll button whose content is a grid with a centred "ROLL" label and a right-side image showing
 * how many rolls are left. The image and the button's normal colour are recomputed whenever
 * RollButtonState or IsEnabled is assigned. Icon and colour properties are not applied on their
 * own, so they must be set before either of those two.
 */
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.UI.Core;
using MonoGame.Extended.Gui.Controls;

namespace Yaht3D.SharedGame.UI
{
    public class RollButton : ButtonControl
    {
        private RollButtonState _rollButtonState;
        private readonly ImageControl _rollCountImage;
        private readonly Label _rollLabel;

        public RollButton()
        {
            _rollCountImage = new ImageControl();
            _rollCountImage.HorizontalAlignment = HorizontalAlignment.Right;
            _rollCountImage.VerticalAlignment = VerticalAlignment.Centre;
            // A right margin of 18 keeps the count image inset from the button's right edge.
            _rollCountImage.Margin = new MonoGame.Extended.Thickness(0, 0, 18, 0);

            Height = 12;
            Width = 12;

            _rollLabel = new Label("ROLL");
            _rollLabel.HorizontalAlignment = HorizontalAlignment.Stretch;
            _rollLabel.HorizontalTextAlignment = HorizontalAlignment.Centre;
            _rollLabel.VerticalAlignment = VerticalAlignment.Stretch;
            _rollLabel.VerticalTextAlignment = VerticalAlignment.Centre;

            var grid = new Grid();
            grid.Items.Add(_rollLabel);
            grid.Items.Add(_rollCountImage);

            Content = grid;
        }

        /// <summary>
        /// Hides the base property with new instead of overriding it. Setting IsEnabled through a
        /// ButtonControl or base reference skips the texture update.
        /// </summary>
        public new bool IsEnabled
        {
            get => base.IsEnabled;
            set
            {
                base.IsEnabled = value;
                UpdateButtonTextures();
            }
        }

        public MonoGame.Extended.BitmapFonts.BitmapFont LabelFont
        {
            get => _rollLabel.Font;
            set => _rollLabel.Font = value;
        }

        public RollButtonState RollButtonState
        {
            get => _rollButtonState;
            set
            {
                _rollButtonState = value;
                UpdateButtonTextures();
            }
        }

        private void UpdateButtonTextures()
        {
            MonoGame.Extended.TextureAtlases.TextureRegion2D rollIcon = null;
            // In the Three, Two and One states, the enabled flag chooses the normal or "Off" icon
            // and the colour is RollsAvailableColor. The Zero state always uses ZeroIcon and
            // NoRollsAvailableColor, whatever the enabled flag. Any other state value leaves the
            // image null and keeps the previous colour.
            switch (_rollButtonState)
            {
                case RollButtonState.Three:
                    rollIcon = IsEnabled ? ThreeIcon : ThreeIconOff;                    
                    NormalColor = RollsAvailableColor;
                    break;
                case RollButtonState.Two:
                    rollIcon = IsEnabled ? TwoIcon : TwoIconOff;
                    NormalColor = RollsAvailableColor;
                    break;
                case RollButtonState.One:
                    rollIcon = IsEnabled ? OneIcon : OneIconOff;
                    NormalColor = RollsAvailableColor;
                    break;
                case RollButtonState.Zero:
                    rollIcon = ZeroIcon;
                    NormalColor = NoRollsAvailableColor;
                    break;
            }

            _rollCountImage.BackgroundRegion = rollIcon;
        }

        public MonoGame.Extended.TextureAtlases.TextureRegion2D ThreeIcon { get; set; }

        public MonoGame.Extended.TextureAtlases.TextureRegion2D ThreeIconOff { get; set; }

        public MonoGame.Extended.TextureAtlases.TextureRegion2D TwoIcon { get; set; }

        public MonoGame.Extended.TextureAtlases.TextureRegion2D TwoIconOff { get; set; }

        public MonoGame.Extended.TextureAtlases.TextureRegion2D OneIcon { get; set; }

        public MonoGame.Extended.TextureAtlases.TextureRegion2D OneIconOff { get; set; }

        public MonoGame.Extended.TextureAtlases.TextureRegion2D ZeroIcon { get; set; }

        public Microsoft.Xna.Framework.Color RollsAvailableColor { get; set; }
        public Microsoft.Xna.Framework.Color NoRollsAvailableColor { get; set; }
    }
}
