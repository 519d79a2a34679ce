/*
 * A settable pixel rectangle (origin X and Y, width and height) that the camera and tray factories
 * turn into MonoGame Viewport objects.
 */
using Galmeren.DiceRoller.Components;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Initialisation
{
    public class ViewportSpec
    {
        public int ViewportWidth { get; set; }
        public int ViewportHeight { get; set; }
        public int ViewportX { get; set; }
        public int ViewportY { get; set; }
    }
}
