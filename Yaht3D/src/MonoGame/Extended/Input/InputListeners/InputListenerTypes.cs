/*
 * Exposes the GUI's keyboard, mouse, gamepad and touch listeners, and defines combinable keyboard
 * modifier flags.
 */
using System;

namespace MonoGame.Extended.Input.InputListeners
{
    public interface IInputService
    {
        KeyboardListener GuiKeyboardListener { get; }

        MouseListener GuiMouseListener { get; }

        GamePadListener GuiGamePadListener { get; }

        TouchListener GuiTouchListener { get; }
    }

    /// <summary>
    /// Values are powers of two so they combine: Control | Shift is 3, and None is 0.
    /// </summary>
    [Flags]
    public enum KeyboardModifiers
    {
        Control = 1,
        Shift = 2,
        Alt = 4,
        None = 0,
    }
}
