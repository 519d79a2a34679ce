/*
 * Raises BackButtonEvent once for each new press of gamepad B or Back. The press is checked for
 * the given player, or for any player when none is given.
 */
using System;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.InputActions;

namespace Yaht3D.SharedGame.InputHandlers
{
    class BackButtonInputHandler
    {
        /// <summary>
        /// The empty default handler lets the event be raised without a null check.
        /// </summary>
        public event EventHandler<EventArgs> BackButtonEvent = (a, b) => { };
        private readonly InputAction _backButtonAction;

        public BackButtonInputHandler()
        {
            _backButtonAction = InputActionFactory.Back();
        }

        public void HandleInput(InputState input, PlayerIndex? controllingPlayer)
        {
            if (_backButtonAction.Evaluate(input, controllingPlayer, out _))
            {
                BackButtonEvent(this, EventArgs.Empty);
            }
        }
    }
}
