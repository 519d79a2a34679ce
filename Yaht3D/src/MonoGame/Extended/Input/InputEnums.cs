/*
 * Input enums: eight player slots, numbered from zero, and a flags-marked enum of mouse buttons.
 */
using System;

namespace MonoGame.Extended.Input
{
    public enum ExtendedPlayerIndex
    {
        /// <summary>
        /// One is 0, so casting gives a zero-based slot index.
        /// </summary>
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3,
        Five = 4,
        Six = 5,
        Seven = 6,
        Eight = 7,
    }

    [Flags]
    public enum MouseButton
    {
        None = 0,
        Left = 1,
        Middle = 2,
        Right = 3,
        XButton1 = 4,
        XButton2 = 5,
    }
}
