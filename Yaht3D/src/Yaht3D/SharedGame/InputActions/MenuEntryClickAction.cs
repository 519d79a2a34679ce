/*
 * Turns a mouse press and release over the same menu entry into a click. The hit test maps the
 * pointer position to an entry index at each step.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Framework;

namespace Yaht3D.SharedGame.InputActions
{
    public class MenuEntryClickAction : IInputAction
    {
        private readonly Func<Point, int>? hitTest;
        /// <summary>
        /// Set when the left button is pressed and kept across frames until the next press. A value
        /// of -1 means the press landed on no entry.
        /// </summary>
        public int mouseDownOnMenuEntryIndex = -1;

        public MenuEntryClickAction(Func<Point, int>? hitTest)
        {
            this.hitTest = hitTest;
        }

        public bool Evaluate(InputState input, PlayerIndex? controllingPlayer, out PlayerIndex player)
        {
            player = controllingPlayer.GetValueOrDefault();
            var inputOccurred = false;

            if (input.IsNewLeftMouseDown() && hitTest != null)
            {
                mouseDownOnMenuEntryIndex = hitTest(input.CurrentMouseState.Position);
            }
            else if (input.Gestures.Any())
            {
            }

            // Pressing on entry 2 and releasing on entry 2 reports a click; releasing on entry 1
            // does not.
            if (input.IsNewLeftMouseUp() && mouseDownOnMenuEntryIndex != -1 && hitTest(input.CurrentMouseState.Position) == mouseDownOnMenuEntryIndex)
            {
                inputOccurred = true;
            }

            return inputOccurred;
        }
    }
}
