/*
 * Keeps this frame's and last frame's keyboard, gamepad and mouse states, plus this frame's touch state and
 * gestures. It answers just-pressed and just-released queries by comparing the two frames. Update
 * must run exactly once per frame before any query, because it shifts current into last; a second
 * call in the same frame would make the two equal and hide new presses. Gamepad queries read the
 * two state arrays by player index. Handled-gesture marks and IsInputHandled let several consumers
 * share one frame's input.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

#nullable enable

namespace Yaht3D.SharedGame.Framework
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of the input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// Size of the per-player arrays. PlayerIndex One to Four cast to 0 to 3 to index them.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly GamePadState[] CurrentGamePadStates;
        public KeyboardState CurrentKeyboardState;
        public MouseState CurrentMouseState;

        public readonly GamePadState[] LastGamePadStates;
        public KeyboardState LastKeyboardState;
        public MouseState LastMouseState;

        public readonly bool[] GamePadWasConnected;

        public TouchCollection TouchState;

        public readonly List<GestureSample> Gestures = new List<GestureSample>();

        /// <summary>
        /// GestureSample is a struct, so membership is by value. Update does not clear this set, so
        /// entries stay until MarkGestureHandled removes them.
        /// </summary>
        public readonly HashSet<GestureSample> HandledGestures = new HashSet<GestureSample>();

        /// <summary>
        /// Reset to false at the start of every Update.
        /// </summary>
        public bool IsInputHandled { get; set; }


        public InputState()
        {
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }


        public void Update()
        {
            IsInputHandled = false;
            for (var i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
            }

            LastKeyboardState = CurrentKeyboardState;
            CurrentKeyboardState = Keyboard.GetState();

            LastMouseState = CurrentMouseState;
            CurrentMouseState = Mouse.GetState();

            // TouchPanel.ReadGesture consumes each gesture, so Gestures holds only those queued
            // since the previous Update.
            TouchState = TouchPanel.GetState();

            Gestures.Clear();
            while (TouchPanel.IsGestureAvailable)
            {
                Gestures.Add(TouchPanel.ReadGesture());
            }
        }

        /// <summary>
        /// True only on the frame the left button goes from released to pressed. IsNewLeftMouseUp
        /// checks the reverse edge.
        /// </summary>
        public bool IsNewLeftMouseDown()
        {
            return LastMouseState.LeftButton == ButtonState.Released && CurrentMouseState.LeftButton == ButtonState.Pressed;
        }

        public bool IsNewLeftMouseUp()
        {
            return LastMouseState.LeftButton == ButtonState.Pressed && CurrentMouseState.LeftButton == ButtonState.Released;
        }

        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // The keyboard is shared, so the player only decides which index is reported: the
            // given one, or One when none is given.
            playerIndex = controllingPlayer ?? PlayerIndex.One;

            return CurrentKeyboardState.IsKeyDown(key) && LastKeyboardState.IsKeyUp(key);
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                var i = (int)playerIndex;

                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }
            else
            {
                // With no player given, players One to Four are tried in order and the first new
                // press wins, leaving its index in playerIndex. If none pressed, playerIndex ends
                // as Four.
                return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                       IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                       IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                       IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
            }
        }

        public bool IsKeyPressed(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                return CurrentKeyboardState.IsKeyDown(key);
            }
            else
            {
                // The key reads the same for every player, so the call for One already decides the
                // result. A pressed key reports One; a key that is not pressed returns false with
                // Four.
                return IsKeyPressed(key, PlayerIndex.One, out playerIndex) ||
                       IsKeyPressed(key, PlayerIndex.Two, out playerIndex) ||
                       IsKeyPressed(key, PlayerIndex.Three, out playerIndex) ||
                       IsKeyPressed(key, PlayerIndex.Four, out playerIndex);
            }
        }

        public bool IsButtonPressed(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;
                var i = (int)playerIndex;

                return CurrentGamePadStates[i].IsButtonDown(button);
            }
            else
            {
                return IsButtonPressed(button, PlayerIndex.One, out playerIndex) ||
                       IsButtonPressed(button, PlayerIndex.Two, out playerIndex) ||
                       IsButtonPressed(button, PlayerIndex.Three, out playerIndex) ||
                       IsButtonPressed(button, PlayerIndex.Four, out playerIndex);
            }
        }

        /// <summary>
        /// True on the first frame that Escape, gamepad Back or Start goes down, for the given
        /// player or for any player.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out _) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out _) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out _);
        }

        public bool IsGestureHandled(GestureSample gestureSample)
        {
            return HandledGestures.Contains(gestureSample);
        }

        /// <summary>
        /// Adding a sample already present, or removing one that is absent, has no effect.
        /// </summary>
        public void MarkGestureHandled(GestureSample gestureSample, bool isHandled)
        {
            if (isHandled)
            {
                HandledGestures.Add(gestureSample);
            }
            else
            {
                HandledGestures.Remove(gestureSample);
            }
        }
    }
}
