/*
 * Pairs a touch location with its InputState; IsAllInputHandled reads and writes the state's
 * single shared flag, so setting it here is seen by later handlers.
 */
using System;
using Microsoft.Xna.Framework.Input.Touch;
using Yaht3D.SharedGame.Framework;

namespace Galmeren.DiceRoller.InputHandlers
{
    public class TouchEventArgs: EventArgs
    {
        private readonly InputState _input;
        public TouchEventArgs(TouchLocation touch, InputState input)
        {
            Touch = touch;
            _input = input;
        }

        public TouchLocation Touch { get; }
        public bool IsAllInputHandled
        {
            get => _input.IsInputHandled;
            set => _input.IsInputHandled = value;
        }
    }
}
