/*
 * Builds the standard menu and back bindings. Each call returns a new instance, and every
 * InputAction here fires only on the frame a binding goes down. The click and hover actions take a
 * hit test that maps a screen point to a menu entry index; the click action treats -1 as no entry.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Yaht3D.SharedGame.Framework;

namespace Yaht3D.SharedGame.InputActions
{
    public static class InputActionFactory
    {
        public static InputAction Back()
        {
            // Gamepad only: the null key array becomes empty, so no keyboard key triggers it.
            return new InputAction(
                new[] { Buttons.B, Buttons.Back },
                null,
                true);
        }

        public static InputAction MenuSelect()
        {
            return new InputAction(
                new[] { Buttons.A, Buttons.Start },
                new[] { Keys.Space, Keys.Enter },
                true);
        }

        public static InputAction MenuCancel()
        {
            // Same buttons as Back, with Escape added for the keyboard.
            return new InputAction(
                new[] { Buttons.B, Buttons.Back },
                new[] { Keys.Escape },
                true);
        }

        public static InputAction MenuUp()
        {
            return new InputAction(
                new[] { Buttons.DPadUp, Buttons.LeftThumbstickUp },
                new[] { Keys.Up },
                true);
        }

        public static InputAction MenuDown()
        {
            return new InputAction(
                new[] { Buttons.DPadDown, Buttons.LeftThumbstickDown },
                new[] { Keys.Down },
                true);
        }

        public static MenuEntryClickAction MenuEntryClick(Func<Point, int>? hitTest)
        {
            // Each action keeps its own state, so every menu needs its own instance.
            return new MenuEntryClickAction(hitTest);
        }

        public static MenuEntryHoverAction MenuEntryHover(Func<Point, int>? hitTest)
        {
            return new MenuEntryHoverAction(hitTest);
        }

        public static InputAction MenuLeft()
        {
            return new InputAction(
                new[] { Buttons.DPadLeft, Buttons.LeftThumbstickLeft },
                new[] { Keys.Left },
                true);
        }

        public static InputAction MenuRight()
        {
            return new InputAction(
                new[] { Buttons.DPadRight, Buttons.LeftThumbstickRight },
                new[] { Keys.Right },
                true);
        }

        public static InputAction MenuCycle()
        {
            // Keyboard only; Tab is the single binding.
            return new InputAction(
                new Buttons[0],
                new[] { Keys.Tab },
                true);
        }
    }
}
