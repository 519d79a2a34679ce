/*
 * A button that carries a fixed size, a background texture region and an arbitrary SelectedValue
 * object supplied at construction. Drawing is left to the base button.
 */
using Yaht3D.SharedGame.UI.Core;
using MonoGame.Extended.Collections;
using MonoGame.Extended.Gui.Controls;
using MonoGame.Extended.Input;
using MonoGame.Extended.TextureAtlases;

namespace Yaht3D.SharedGame.UI
{
    public class RadioButtonControl : ButtonControl
    {
        public RadioButtonControl(int width, int height, TextureRegion2D textureRegion, object selectedValue)
        {
            Width = width;
            Height = height;
            BackgroundRegion = textureRegion;
            SelectedValue = selectedValue;
        }

        public object SelectedValue { get; set; }
        protected override void OnDraw(IGuiContext context, IGuiRenderer renderer, float deltaSeconds)
        {
            base.OnDraw(context, renderer, deltaSeconds);
        }
    }
}
