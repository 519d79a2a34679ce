/*
 * Scrolls a tall piece of UI vertically inside a clipped rectangle, with drag, fling and
 * rubber-band bounce. The content lives in its own UIManager, and SetContent measures its height.
 * Scrolling is active only while that height exceeds Bounds.Height. HandleInput feeds mouse and
 * touch listeners, whose events share one set of pointer handlers that move VerticalOffset while
 * dragging and compute a fling velocity when the drag ends. Update then decays the fling or starts
 * a 200 ms eased bounce back to the nearest end, and Draw clips to Bounds and translates the
 * content by VerticalOffset. VerticalOffset is in display units: 0 shows the top of the content,
 * positive values pull the content past the top, and negative values scroll down toward the bottom
 * limit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended;
using MonoGame.Extended.Gui;
using MonoGame.Extended.Input.InputListeners;
using MonoGame.Extended.ViewportAdapters;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;
using Color = Microsoft.Xna.Framework.Color;
using Point = Microsoft.Xna.Framework.Point;

namespace Yaht3D.SharedGame.UI
{
    public class ScrollView
    {
        private readonly GraphicsDevice _graphicsDevice;
        private readonly RasterizerState _rasterizerState;

        /// <summary>
        /// Applied once per Update call, not scaled by frame time. While the content is outside its
        /// bounds, it is multiplied by 30, giving -900.
        /// </summary>
        private const float Acceleration = -30;
        /// <summary>
        /// Upper limit on fling speed, in offset units per second.
        /// </summary>
        private const float MaxScrollSpeed = 100000;

        /// <summary>
        /// Eases VerticalOffset from its current value to the end it overshot when a bounce back
        /// starts.
        /// </summary>
        private readonly TransitionTracker _bounceBackTransitionTracker =
            new(TransitionTracker.CubicEaseOutFunc);

        private readonly MouseListener _mouseListener;
        private readonly TouchListener _touchListener;

        // Used to track the velocity of scrolling
        private PointerEventArgs _pointerDownArgs;
        /// <summary>
        /// The two most recent pointer moves. Drag end measures velocity against the older one, so
        /// the speed spans two move events.
        /// </summary>
        private PointerEventArgs _previousPointerDragArgs;
        private PointerEventArgs _previousPreviousPointerDragArgs;
        /// <summary>
        /// Offset when the pointer went down. The drag offset is recomputed from it on each event,
        /// so the content follows the pointer and clamping does not compound.
        /// </summary>
        private float _pointerDownVerticalOffset;

        // True if the pointer is down and the user is dragging
        private bool _isDragging;

        // Current scroll velocity
        private float _scrollVelocity;

        // True if the content has scrolled above or below the viewable area
        // and is "bouncing" back into the allowed scroll region
        private bool _bounceInProgress;

        /// <summary>
        /// Set when a press stops a fling or a drag starts. HandleInput then calls
        /// UiManager.CancelInput once, so that press does not activate a control underneath.
        /// </summary>
        private bool _shouldCancelInput;

        private UIManager UiManager { get; set; }

        /// <summary>
        /// Measured once in SetContent and 0 until then, so nothing scrolls before content is set.
        /// </summary>
        private int ContentHeight { get; set; }

        public float VerticalOffset { get; set; }

        public Rectangle Bounds { get; set; }

        public Control Content => UiManager.RootLayoutPanel;

        /// <summary>
        /// If true, it means that the input started inside the scroll view; otherwise, if it started outside of the scroll view,
        /// then all subsequent input needs to be ignored, even if it ends up moving into the scroll area.
        /// This avoids things like the player deciding to do the scroll calculation when they are actually trying to press a button.
        /// </summary>
        private bool _firstTouchInsideScrollView = true;

        /// <summary>
        /// Touch and mouse events are each wrapped into PointerEventArgs and routed to the same
        /// handlers, so both input kinds scroll identically.
        /// </summary>
        public ScrollView(GraphicsDevice graphicsDevice, IResolutionAwareFonts resolutionAwareFonts,
            ViewportAdapter viewportAdapter, IGuiRenderer guiRenderer)
        {
            _graphicsDevice = graphicsDevice;
            _rasterizerState = new RasterizerState {ScissorTestEnable = true};
            _touchListener = new TouchListener(new Yaht3DViewportAdapter(graphicsDevice));
            _touchListener.TouchStarted += (s, e) => { OnPointerDown(PointerEventArgs.FromTouchArgs(e)); };
            _touchListener.TouchMoved += (s, e) => { OnPointerMoved(PointerEventArgs.FromTouchArgs(e)); };
            _touchListener.TouchDragStart += (s, e) => { OnPointerDragStart(PointerEventArgs.FromTouchArgs(e)); };
            _touchListener.TouchDrag += (s, e) => { OnPointerDrag(PointerEventArgs.FromTouchArgs(e)); };
            _touchListener.TouchDragEnd += (s, e) => { OnPointerDragEnd(PointerEventArgs.FromTouchArgs(e)); };
            _mouseListener = new MouseListener(new Yaht3DViewportAdapter(graphicsDevice));
            _mouseListener.MouseDown += (s, e) => { OnPointerDown(PointerEventArgs.FromMouseArgs(e)); };
            _mouseListener.MouseMoved += (s, e) => { OnPointerMoved(PointerEventArgs.FromMouseArgs(e)); };
            _mouseListener.MouseDragStart += (s, e) => { OnPointerDragStart(PointerEventArgs.FromMouseArgs(e)); };
            _mouseListener.MouseDrag += (s, e) => { OnPointerDrag(PointerEventArgs.FromMouseArgs(e)); };
            _mouseListener.MouseDragEnd += (s, e) => { OnPointerDragEnd(PointerEventArgs.FromMouseArgs(e)); };

            UiManager = new UIManager(resolutionAwareFonts, viewportAdapter, guiRenderer);
            UiManager.DefaultFont = resolutionAwareFonts.LoadFont(Resources.StyleGuide.GameFont20);
        }

        /// <summary>
        /// Content height is measured only here. If the content later changes size, SetContent must
        /// be called again to update the scroll range.
        /// </summary>
        public void SetContent(Control content)
        {
            UiManager.SetRootLayoutPanel(content);
            var contentSize = content.GetContentSize(UiManager);
            ContentHeight = contentSize.Height;
        }

        /// <summary>
        /// The inside-bounds flag recorded here gates every later handler and child input until the
        /// next press. A press during a fling stops the fling and cancels UI input, so the tap only
        /// halts scrolling.
        /// </summary>
        private void OnPointerDown(PointerEventArgs pointerArgs)
        {
            if (ContentHeight > Bounds.Height)
            {
                _firstTouchInsideScrollView = Bounds.Contains(pointerArgs.Position);

                _isDragging = false;
                _pointerDownArgs = pointerArgs;
                _pointerDownVerticalOffset = VerticalOffset;
                if (_firstTouchInsideScrollView && Math.Abs(_scrollVelocity) > float.Epsilon)
                {
                    _scrollVelocity = 0;
                    _shouldCancelInput = true;
                }
            }
        }

        /// <summary>
        /// Shifts the move history along by one so that the last two moves are kept.
        /// </summary>
        private void OnPointerMoved(PointerEventArgs args)
        {
            if (ContentHeight > Bounds.Height && _firstTouchInsideScrollView)
            {
                _previousPreviousPointerDragArgs = _previousPointerDragArgs;
                _previousPointerDragArgs = args;
            }
        }

        /// <summary>
        /// A drag stops child input, both through the flag checked in HandleInput and through the
        /// one-time cancel.
        /// </summary>
        private void OnPointerDragStart(PointerEventArgs args)
        {
            if (ContentHeight > Bounds.Height && _firstTouchInsideScrollView)
            {
                _shouldCancelInput = true;
                _isDragging = true;
                // The drag takes over from a bounce back; one starts again from where the drag ends.
                _bounceInProgress = false;
            }
        }

        private void OnPointerDrag(PointerEventArgs args)
        {
            if (ContentHeight > Bounds.Height && _firstTouchInsideScrollView)
            {
                // Example: pressed at offset -100 with the pointer at y 400, then dragged to y
                // 350, gives an offset of -150 before clamping.
                VerticalOffset =
                    _pointerDownVerticalOffset - _pointerDownArgs.RawPosition.Y + args.RawPosition.Y;
                ClampVerticalOffset();
            }
        }

        private void OnPointerDragEnd(PointerEventArgs args)
        {
            // Velocity is the vertical distance divided by the time between the release and the
            // move two events back. For example, 60 over 0.05 s gives 1200. Without that history
            // the velocity is left unchanged.
            if (ContentHeight > Bounds.Height && _firstTouchInsideScrollView && _previousPreviousPointerDragArgs != null)
            {
                var offset = args.RawPosition - _previousPreviousPointerDragArgs.RawPosition;
                _scrollVelocity = offset.Y / (float) (args.Time - _previousPreviousPointerDragArgs.Time).TotalSeconds;
            }

            // Reset regardless of the checks, so Update resumes fling and bounce handling.
            _isDragging = false;
        }

        /// <summary>
        /// The branches are exclusive and run in priority order: unscrollable, fling, start bounce
        /// at top, start bounce at bottom, continue bounce. A fling past an end therefore has to
        /// die out before its bounce starts.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (ContentHeight <= Bounds.Height)
            {
                VerticalOffset = 0;
            }
            else if (!_isDragging && Math.Abs(_scrollVelocity) > double.Epsilon)
            {
                var isVerticalOffsetOutsideBounds = IsVerticalOffsetOutsideBounds();

                var acceleration = Acceleration;
                // Friction is 5% of the current speed plus the constant. For example, 1200 becomes
                // 1200 - 30 - 60 = 1110. Outside the bounds it becomes 1200 - 900 - 180 = 120, so
                // overshoots stop quickly.
                var deceleration = -Math.Abs(_scrollVelocity) * 0.05f;
                if (isVerticalOffsetOutsideBounds)
                {
                    acceleration *= 30;
                    deceleration *= 3;
                }

                // The speed is floored at zero so friction never reverses direction, and the sign
                // is restored below.
                var newScrollSpeed = Math.Max(0, Math.Abs(_scrollVelocity) + acceleration + deceleration);
                newScrollSpeed = Math.Min(newScrollSpeed, MaxScrollSpeed);

                _scrollVelocity = Math.Sign(_scrollVelocity) * newScrollSpeed;

                // Integrates the velocity over the frame's elapsed time.
                VerticalOffset += _scrollVelocity * (float) gameTime.ElapsedGameTime.TotalSeconds;
            }
            else if (!_isDragging && !_bounceInProgress && IsVerticalOffsetAboveBounds())
            {
                _bounceBackTransitionTracker.StartTransition(VerticalOffset, 0, TimeSpan.FromMilliseconds(200));
                _bounceInProgress = true;
            }
            else if (!_isDragging && !_bounceInProgress && IsVerticalOffsetBelowBounds())
            {
                // The bottom target is the scaled overflow (Bounds.Height minus ContentHeight)
                // converted to display units. It is the same limit that
                // IsVerticalOffsetBelowBounds tests against.
                var bottomOffset = (float) Resolution
                    .ToDisplay(new Point(0,
                        -ResolutionHelper.GetScaledValue(ContentHeight) +
                        ResolutionHelper.GetScaledValue(Bounds.Height))).Y;

                _bounceBackTransitionTracker.StartTransition(VerticalOffset, bottomOffset, TimeSpan.FromMilliseconds(200));
                _bounceInProgress = true;
            }
            else if (_bounceInProgress)
            {
                // The tracker's return value decides whether the bounce continues on the next
                // call.
                _bounceInProgress =
                    _bounceBackTransitionTracker.UpdateTransition((float) gameTime.ElapsedGameTime.TotalSeconds);

                VerticalOffset = _bounceBackTransitionTracker.CurrentValue;
            }

            // The content UI is updated on every call, whichever branch ran.
            UiManager.Update(gameTime);
        }

        /// <summary>
        /// Converts the offset to virtual units before comparing it with the scaled negative
        /// overflow, so the bottom limit is tested at the same scale as the content.
        /// </summary>
        private bool IsVerticalOffsetBelowBounds()
        {
            return Resolution.ToVirtual(new Vector2(VerticalOffset)).Y <
                   -ResolutionHelper.GetScaledValue(ContentHeight) + ResolutionHelper.GetScaledValue(Bounds.Height);
        }

        private bool IsVerticalOffsetAboveBounds()
        {
            return VerticalOffset > 0;
        }

        public bool IsVerticalOffsetOutsideBounds()
        {
            return IsVerticalOffsetAboveBounds() || IsVerticalOffsetBelowBounds();
        }

        /// <summary>
        /// Rubber-band resistance applied after each drag step. Past the top, the offset keeps 20%,
        /// so 50 becomes 10. Past the bottom, 80% of the overshoot is removed: with a limit of
        /// -500, an offset of -600 becomes -520.
        /// </summary>
        private void ClampVerticalOffset()
        {
            if (IsVerticalOffsetAboveBounds())
            {
                VerticalOffset *= 0.2f;
            }
            else if (IsVerticalOffsetBelowBounds())
            {
                var contentBottomOffset =
                    -ResolutionHelper.GetScaledValue(ContentHeight) + ResolutionHelper.GetScaledValue(Bounds.Height);

                // This is the translation offset, in display units, that will make the bottom of the content appear at the bottom
                // of the screen. If negative, it means that the content does not
                // fit entirely on the screen and can be scrolled.
                var maxContentTranslationOffset =
                    Resolution.ToDisplay(new Point(0, contentBottomOffset)).Y;

                VerticalOffset -= (VerticalOffset - maxContentTranslationOffset) * 0.8f;
            }
        }

        /// <summary>
        /// The listeners are updated first so that drag state and cancel flags are current before
        /// the child UI receives input. The UI's VerticalOffset is set to match the drawn position
        /// so that hit testing lines up with what is on screen.
        /// </summary>
        public void HandleInput(InputState input, GameTime gameTime)
        {
            _mouseListener.Update(gameTime, input);
            _touchListener.Update(gameTime, input);

            var virtualVerticalOffset = Resolution.ToVirtual(new Vector2(VerticalOffset)).Y / ResolutionHelper.ScalingFactor;

            UiManager.VerticalOffset = -(Bounds.Y + virtualVerticalOffset);

            // Children get no input during a drag or after a press that began outside the view.
            if (!_isDragging && _firstTouchInsideScrollView)
                UiManager.HandleInput(input, gameTime);

            if (_shouldCancelInput)
            {
                // Runs after the child input pass so that the press it just received is dropped.
                UiManager.CancelInput();
                _shouldCancelInput = false;
            }
        }

        /// <summary>
        /// Draws the content with a scissor rectangle set to the scaled Bounds and restores the
        /// previous scissor afterward. The translation is the offset in virtual units, rounded to a
        /// whole point, plus the scaled Bounds.Y.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            var oldScissorRectangle = _graphicsDevice.ScissorRectangle;
            _graphicsDevice.ScissorRectangle = ResolutionHelper.GetScaledRectangle(Bounds);

            spriteBatch.Begin(rasterizerState: _rasterizerState,
                transformMatrix: Matrix.CreateTranslation(0,
                    (float) Resolution.ToVirtual(new Vector2(VerticalOffset)).ToPoint().Y +
                    ResolutionHelper.GetScaledValue(Bounds.Y), 0));

            UiManager.Draw(spriteBatch);

            spriteBatch.End();
            _graphicsDevice.ScissorRectangle = oldScissorRectangle;
        }
    }
}
