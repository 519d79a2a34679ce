/*
 * Input actions that test an InputState and report the matching player, plus the screen transition
 * states.
 */
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Framework
{
    public interface IInputAction
    {
        /// <summary>
        /// Returns whether the action fired, with the triggering player in the out parameter.
        /// </summary>
        bool Evaluate(InputState inputState, PlayerIndex? controllingPlayer, out PlayerIndex player);
    }

    public enum ScreenState
    {
        TransitionOn = 0,
        Active = 1,
        TransitionOff = 2,
        Hidden = 3,
    }
}
