// Stand-in for MonoGame.Extended.Input.InputListeners (the game's fork): listeners that raise mouse and touch
// events from the game's per-frame InputState instead of polling the devices themselves.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using MonoGame.Extended.ViewportAdapters;
using Yaht3D.SharedGame.Framework;

namespace MonoGame.Extended.Input.InputListeners
{
    /// <summary>
    /// Only positions, time and button are carried, while MonoGame.Extended's MouseEventArgs also
    /// exposes the previous and current mouse states and the scroll wheel values.
    /// </summary>
    public class MouseEventArgs : EventArgs
    {
        public MouseEventArgs(ViewportAdapter viewportAdapter, TimeSpan time, MouseState state, MouseButton button = MouseButton.None)
        {
            RawPosition = state.Position;
            Position = viewportAdapter.PointToScreen(RawPosition);
            Time = time;
            Button = button;
        }

        /// <summary>Virtual pixels (the adapter's PointToScreen of RawPosition).</summary>
        public Point Position { get; }
        /// <summary>Device pixels.</summary>
        public Point RawPosition { get; }
        public TimeSpan Time { get; }
        public MouseButton Button { get; }
    }

    public class TouchEventArgs : EventArgs
    {
        public TouchEventArgs(ViewportAdapter viewportAdapter, TimeSpan time, TouchLocation location)
        {
            RawPosition = location.Position.ToPoint();
            Position = viewportAdapter.PointToScreen(RawPosition);
            Time = time;
        }

        public Point Position { get; }
        public Point RawPosition { get; }
        public TimeSpan Time { get; }
    }

    /// <summary>
    /// Raises button and move events, and drag events for the left button: DragStart once the pointer has moved more
    /// than DragThreshold pixels from where it went down, Drag on each move after that, DragEnd on release.
    /// </summary>
    public class MouseListener
    {
        /// <summary>
        /// This is a fixed constant here and TouchListener uses it too, whereas MonoGame.Extended's
        /// MouseListener takes its drag threshold from MouseListenerSettings.
        /// </summary>
        public const int DragThreshold = 4;
        private readonly ViewportAdapter _viewportAdapter;
        private Point? _leftDownAt;
        private bool _dragging;

        public MouseListener(ViewportAdapter viewportAdapter)
        {
            _viewportAdapter = viewportAdapter;
        }

        /// <summary>
        /// Only press, release, move and left-button drag events are raised, while
        /// MonoGame.Extended's MouseListener also raises MouseClicked, MouseDoubleClicked and
        /// MouseWheelMoved.
        /// </summary>
        public event EventHandler<MouseEventArgs> MouseDown;
        public event EventHandler<MouseEventArgs> MouseUp;
        public event EventHandler<MouseEventArgs> MouseMoved;
        public event EventHandler<MouseEventArgs> MouseDragStart;
        public event EventHandler<MouseEventArgs> MouseDrag;
        public event EventHandler<MouseEventArgs> MouseDragEnd;

        public void Update(GameTime gameTime, InputState input)
        {
            var last = input.LastMouseState;
            var current = input.CurrentMouseState;
            var time = gameTime.TotalGameTime;

            var buttons = new[]
            {
                (MouseButton.Left, last.LeftButton, current.LeftButton),
                (MouseButton.Middle, last.MiddleButton, current.MiddleButton),
                (MouseButton.Right, last.RightButton, current.RightButton),
                (MouseButton.XButton1, last.XButton1, current.XButton1),
                (MouseButton.XButton2, last.XButton2, current.XButton2)
            };

            foreach (var (button, was, now) in buttons)
            {
                if (was == ButtonState.Released && now == ButtonState.Pressed)
                    MouseDown?.Invoke(this, new MouseEventArgs(_viewportAdapter, time, current, button));
            }

            if (current.LeftButton == ButtonState.Pressed && _leftDownAt == null)
                _leftDownAt = current.Position;

            if (current.Position != last.Position)
            {
                MouseMoved?.Invoke(this, new MouseEventArgs(_viewportAdapter, time, current));

                if (_leftDownAt is { } downAt && current.LeftButton == ButtonState.Pressed)
                {
                    if (!_dragging && Vector2.Distance(downAt.ToVector2(), current.Position.ToVector2()) > DragThreshold)
                    {
                        _dragging = true;
                        MouseDragStart?.Invoke(this, new MouseEventArgs(_viewportAdapter, time, current, MouseButton.Left));
                    }

                    if (_dragging)
                        MouseDrag?.Invoke(this, new MouseEventArgs(_viewportAdapter, time, current, MouseButton.Left));
                }
            }

            foreach (var (button, was, now) in buttons)
            {
                if (was == ButtonState.Pressed && now == ButtonState.Released)
                    MouseUp?.Invoke(this, new MouseEventArgs(_viewportAdapter, time, current, button));
            }

            if (current.LeftButton == ButtonState.Released)
            {
                if (_dragging)
                    MouseDragEnd?.Invoke(this, new MouseEventArgs(_viewportAdapter, time, current, MouseButton.Left));
                _dragging = false;
                _leftDownAt = null;
            }
        }
    }

    /// <summary>Raises touch events per touch point, with drags as in MouseListener.</summary>
    public class TouchListener
    {
        private readonly ViewportAdapter _viewportAdapter;
        private readonly Dictionary<int, (Vector2 StartedAt, bool Dragging)> _touches = new();

        public TouchListener(ViewportAdapter viewportAdapter)
        {
            _viewportAdapter = viewportAdapter;
        }

        public event EventHandler<TouchEventArgs> TouchStarted;
        public event EventHandler<TouchEventArgs> TouchMoved;
        public event EventHandler<TouchEventArgs> TouchEnded;
        public event EventHandler<TouchEventArgs> TouchDragStart;
        public event EventHandler<TouchEventArgs> TouchDrag;
        public event EventHandler<TouchEventArgs> TouchDragEnd;

        public void Update(GameTime gameTime, InputState input)
        {
            foreach (var location in input.TouchState)
            {
                var args = new TouchEventArgs(_viewportAdapter, gameTime.TotalGameTime, location);
                // Touches in any state other than Pressed, Moved or Released raise nothing here,
                // while MonoGame.Extended's TouchListener reports invalid touches through a
                // TouchCancelled event.
                switch (location.State)
                {
                    case TouchLocationState.Pressed:
                        _touches[location.Id] = (location.Position, false);
                        TouchStarted?.Invoke(this, args);
                        break;
                    case TouchLocationState.Moved:
                        TouchMoved?.Invoke(this, args);
                        if (!_touches.TryGetValue(location.Id, out var touch))
                            break;
                        if (!touch.Dragging && Vector2.Distance(touch.StartedAt, location.Position) > MouseListener.DragThreshold)
                        {
                            _touches[location.Id] = (touch.StartedAt, true);
                            TouchDragStart?.Invoke(this, args);
                        }
                        if (_touches[location.Id].Dragging)
                            TouchDrag?.Invoke(this, args);
                        break;
                    case TouchLocationState.Released:
                        if (_touches.Remove(location.Id, out var ended) && ended.Dragging)
                            TouchDragEnd?.Invoke(this, args);
                        TouchEnded?.Invoke(this, args);
                        break;
                }
            }
        }
    }

    /// <summary>Not used by the game; exists for IInputService.</summary>
    public class KeyboardListener
    {
    }

    /// <summary>Not used by the game; exists for IInputService.</summary>
    public class GamePadListener
    {
    }
}
