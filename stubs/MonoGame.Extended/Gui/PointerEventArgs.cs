// Stand-in for MonoGame.Extended.Gui.PointerEventArgs: a mouse or touch pointer event in one shape.
using Microsoft.Xna.Framework;
using MonoGame.Extended.Input;
using MonoGame.Extended.Input.InputListeners;

namespace MonoGame.Extended.Gui
{
    public class PointerEventArgs : EventArgs
    {
        /// <summary>Virtual pixels.</summary>
        public Point Position { get; private init; }
        /// <summary>Device pixels.</summary>
        public Point RawPosition { get; private init; }
        public TimeSpan Time { get; private init; }
        public MouseButton Button { get; private init; }

        public static PointerEventArgs FromMouseArgs(MouseEventArgs args) =>
            new() { Position = args.Position, RawPosition = args.RawPosition, Time = args.Time, Button = args.Button };

        /// <summary>A touch acts as the left button.</summary>
        public static PointerEventArgs FromTouchArgs(TouchEventArgs args) =>
            new() { Position = args.Position, RawPosition = args.RawPosition, Time = args.Time, Button = MouseButton.Left };
    }
}
