/*
 * A named input binding: a set of gamepad buttons and keys that counts as triggered when any one
 * of them is down. When newPressOnly is set, it triggers only on the frame the input goes down,
 * judged from the current and previous frames kept by InputState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Yaht3D.SharedGame.Framework
{
    public class InputAction : IInputAction
    {
        private readonly Buttons[] buttons;
        private readonly bool newPressOnly;
        private readonly Keys[] keys;

        public InputAction(Buttons[] buttons, Keys[] keys, bool newPressOnly)
        {
            // Copies keep later changes to the caller's arrays from reaching this binding. A null
            // array becomes empty, so Evaluate can loop without checks.
            this.buttons = (buttons != null) ? (Buttons[]) buttons.Clone() : new Buttons[0];
            this.keys = (keys != null) ? (Keys[]) keys.Clone() : new Keys[0];
            this.newPressOnly = newPressOnly;
        }

        private delegate bool ButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex player);

        private delegate bool KeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex player);
        
        public bool Evaluate(InputState state, PlayerIndex? controllingPlayer, out PlayerIndex player)
        {
            ButtonPress buttonPress;
            KeyPress keyPress;
            
            if (newPressOnly)
            {
                buttonPress = state.IsNewButtonPress;
                keyPress = state.IsNewKeyPress;
            }
            else
            {
                buttonPress = state.IsButtonPressed;
                keyPress = state.IsKeyPressed;
            }
            
            // Buttons are checked before keys, and the first hit decides which player is reported.
            foreach (var button in buttons)
            {
                if (buttonPress(button, controllingPlayer, out player))
                {
                    return true;
                }
            }

            foreach (var key in keys)
            {
                if (keyPress(key, controllingPlayer, out player))
                {
                    return true;
                }
            }

            player = PlayerIndex.One;
            return false;
        }
    }
}
