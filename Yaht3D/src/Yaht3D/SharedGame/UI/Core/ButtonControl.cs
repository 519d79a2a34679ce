/*
 * A button whose content is a string (drawn with Font) or a control. Pointer down on it raises
 * Pressed; IsPressed holds while the pointer stays over it; release raises Released, and Clicked
 * when the pointer is still over it. The background region is tinted NormalColor, darker while
 * pressed, or DisabledColor when disabled.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended.Gui;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class ButtonControl : ContentControl
    {
        private bool _isPointerDown;

        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;

        public bool IsPressed { get; private set; }
        public Color NormalColor { get; set; } = Color.White;
        public Color DisabledColor { get; set; } = Color.Gray;

        protected override Color BackgroundTint =>
            !ActualIsEnabled ? DisabledColor : IsPressed ? Color.Lerp(NormalColor, Color.Black, 0.2f) : NormalColor;

        public virtual void Click()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        // UIManager presses only enabled controls.
        public override bool OnPointerDown(IGuiContext context, PointerEventArgs args)
        {
            _isPointerDown = true;
            IsPressed = true;
            Pressed?.Invoke(this, EventArgs.Empty);
            return false;
        }

        public override bool OnPointerUp(IGuiContext context, PointerEventArgs args)
        {
            if (!_isPointerDown)
                return base.OnPointerUp(context, args);

            var click = IsPressed && ActualIsEnabled;
            _isPointerDown = false;
            IsPressed = false;
            Released?.Invoke(this, EventArgs.Empty);
            if (click)
                Click();
            return false;
        }

        public override bool OnPointerEnter(IGuiContext context, PointerEventArgs args)
        {
            IsPressed = _isPointerDown;
            return base.OnPointerEnter(context, args);
        }

        public override bool OnPointerLeave(IGuiContext context, PointerEventArgs args)
        {
            IsPressed = false;
            return base.OnPointerLeave(context, args);
        }
    }
}
