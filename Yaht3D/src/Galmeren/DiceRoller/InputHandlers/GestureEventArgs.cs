/*
 * Gives handlers a gesture together with the InputState it came from. Setting IsHandled records
 * that gesture as handled in that state, while IsAllInputHandled sets one flag shared by every
 * argument built from the same state.
 */
using System;
using Microsoft.Xna.Framework.Input.Touch;
using Yaht3D.SharedGame.Framework;

namespace Galmeren.DiceRoller.InputHandlers
{
    public class GestureEventArgs: EventArgs
    {
        private readonly InputState inputState;

        public GestureEventArgs(GestureSample gesture, InputState inputState)
        {
            this.inputState = inputState;
            Gesture = gesture;
        }

        public GestureSample Gesture { get; }
        public bool IsHandled
        {
            get => inputState.IsGestureHandled(Gesture);

            set => inputState.MarkGestureHandled(Gesture, value);
        }

        public bool IsAllInputHandled
        {
            get => inputState.IsInputHandled;
            set => inputState.IsInputHandled = value;
        }
    }
}
