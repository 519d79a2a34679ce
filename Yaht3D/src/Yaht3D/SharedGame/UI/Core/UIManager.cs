/*
 * Hosts one control tree for a screen. The root is laid out over the virtual resolution; Update and
 * Draw walk the tree. Input comes through its own mouse and touch listeners (virtual coordinates via
 * the viewport adapter, shifted by VerticalOffset for scrolled content): the innermost visible,
 * enabled control under the pointer is hovered (controls it leaves and enters get OnPointerLeave /
 * OnPointerEnter), and presses and releases go to the control pressed and on to its parents while
 * their hooks return true. CancelInput drops a pending press so that no click follows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Gui;
using MonoGame.Extended.Input;
using MonoGame.Extended.Input.InputListeners;
using MonoGame.Extended.ViewportAdapters;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.UI.Core
{
    public class UIManager : IGuiContext, IUIStateTracker
    {
        private readonly IResolutionAwareFonts _resolutionAwareFonts;
        private readonly IGuiRenderer _guiRenderer;
        private readonly MouseListener _mouseListener;
        private readonly TouchListener _touchListener;
        private PointerEventArgs _lastPointerArgs;
        private float _deltaSeconds;

        public UIManager(IResolutionAwareFonts resolutionAwareFonts, ViewportAdapter viewportAdapter, IGuiRenderer guiRenderer)
        {
            _resolutionAwareFonts = resolutionAwareFonts;
            _guiRenderer = guiRenderer;

            _mouseListener = new MouseListener(viewportAdapter);
            _mouseListener.MouseMoved += (s, e) => OnPointerMoved(PointerEventArgs.FromMouseArgs(e));
            _mouseListener.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButton.Left)
                    OnPointerDown(PointerEventArgs.FromMouseArgs(e));
            };
            _mouseListener.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButton.Left)
                    OnPointerUp(PointerEventArgs.FromMouseArgs(e));
            };

            _touchListener = new TouchListener(viewportAdapter);
            _touchListener.TouchStarted += (s, e) => OnPointerDown(PointerEventArgs.FromTouchArgs(e));
            _touchListener.TouchMoved += (s, e) => OnPointerMoved(PointerEventArgs.FromTouchArgs(e));
            _touchListener.TouchEnded += (s, e) =>
            {
                var args = PointerEventArgs.FromTouchArgs(e);
                OnPointerUp(args);
                SetHoveredControl(null, args);
            };
        }

        public BitmapFont DefaultFont { get; set; }
        public Texture2D FocusTexture { get; set; }
        public Control RootLayoutPanel { get; private set; }
        public Control MouseDownOnControl { get; private set; }
        public Control HoveredControl { get; private set; }
        /// <summary>Added to the pointer's Y before hit tests (content drawn scrolled).</summary>
        public float VerticalOffset { get; set; }

        public void SetRootLayoutPanel(Control control)
        {
            RootLayoutPanel = control;
            RootLayoutPanel.UIStateTracker = this;
            UpdateLayout();
        }

        /// <summary>Lays the root out again over the current virtual resolution, with fonts for the current scale.</summary>
        public void UpdateLayout()
        {
            _resolutionAwareFonts?.UpdateFontCacheForCurrentScaling();
            var size = ResolutionHelper.VirtualResolution;
            LayoutHelper.PlaceControl(this, RootLayoutPanel, 0, 0, size.X, size.Y);
        }

        public void HandleInput(InputState input, GameTime gameTime)
        {
            _mouseListener.Update(gameTime, input);
            _touchListener.Update(gameTime, input);
            RootLayoutPanel.HandleInput(input);
        }

        public void Update(GameTime gameTime)
        {
            _deltaSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            RootLayoutPanel.Update(this, _deltaSeconds);
        }

        /// <summary>Draws through the renderer given to the constructor, inside the caller's batch.</summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            Control.BeginDrawPass();
            RootLayoutPanel.Draw(this, _guiRenderer, _deltaSeconds);
        }

        public void CancelInput()
        {
            SetHoveredControl(null, _lastPointerArgs);
            Propagate(MouseDownOnControl, c => c.OnPointerUp(this, _lastPointerArgs));
            MouseDownOnControl = null;
        }

        private void OnPointerMoved(PointerEventArgs args)
        {
            _lastPointerArgs = args;
            var point = new Point(args.Position.X, args.Position.Y + (int)VerticalOffset);
            SetHoveredControl(FindControlAt(RootLayoutPanel, point), args);
        }

        private void OnPointerDown(PointerEventArgs args)
        {
            OnPointerMoved(args);
            MouseDownOnControl = HoveredControl;
            Propagate(MouseDownOnControl, c => c.OnPointerDown(this, args));
        }

        private void OnPointerUp(PointerEventArgs args)
        {
            OnPointerMoved(args);
            Propagate(MouseDownOnControl, c => c.OnPointerUp(this, args));
            MouseDownOnControl = null;
        }

        private void SetHoveredControl(Control control, PointerEventArgs args)
        {
            if (control == HoveredControl)
                return;

            var left = SelfAndParents(HoveredControl);
            var entered = SelfAndParents(control);
            HoveredControl = control;
            foreach (var c in left.Except(entered))
                c.OnPointerLeave(this, args);
            foreach (var c in entered.Except(left))
                c.OnPointerEnter(this, args);
        }

        private static List<Control> SelfAndParents(Control control)
        {
            var controls = new List<Control>();
            for (var c = control; c != null; c = c.Parent)
                controls.Add(c);
            return controls;
        }

        private static void Propagate(Control control, Func<Control, bool> handler)
        {
            for (var c = control; c != null && handler(c); c = c.Parent)
            {
            }
        }

        /// <returns>The innermost visible, enabled control at the point; later children lie on top.</returns>
        private static Control FindControlAt(Control control, Point point)
        {
            if (!control.IsVisible || !control.IsEnabled)
                return null;

            for (var i = control.Children.Count - 1; i >= 0; i--)
            {
                var hit = FindControlAt(control.Children[i], point);
                if (hit != null)
                    return hit;
            }

            return control.BoundingRectangle.Contains(point) ? control : null;
        }
    }
}
