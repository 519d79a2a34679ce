/*
 * Reports hover changes: whenever the mouse moves, it records the entry under the pointer and
 * returns true.
 */
using System;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Framework;

namespace Yaht3D.SharedGame.InputActions
{

    public class MenuEntryHoverAction : IInputAction
    {
        /// <summary>
        /// Keeps the last hit-test result, starting at -1. It stays unchanged on frames with no
        /// mouse movement or when there is no hit test.
        /// </summary>
        public int index = -1;
        private readonly Func<Point, int>? hitTest;

        public MenuEntryHoverAction(Func<Point, int>? hitTest)
        {
            this.hitTest = hitTest;
        }

        public bool Evaluate(InputState input, PlayerIndex? controllingPlayer, out PlayerIndex player)
        {
            var inputOccurred = false;
            player = controllingPlayer.GetValueOrDefault();

            if (input.LastMouseState.Position != input.CurrentMouseState.Position && hitTest != null)
            {
                index = hitTest(input.CurrentMouseState.Position);
                inputOccurred = true;
            }

            return inputOccurred;
        }
    }
}
