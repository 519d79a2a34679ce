/*
 * Component holding a box's six face coordinates, its centre as a BEPU vector, and the box's
 * screen area as a rectangle in virtual coordinates.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Components;

public class ContainingBoxComponent : Component
{
    public Rectangle ScreenSpaceInVirtualCoordinates { get; set; }

    public float Left { get; set; }
    public float Right { get; set; }
    public float Top { get; set; }
    public float Bottom { get; set; }
    public float Front { get; set; }
    public float Back { get; set; }
    public BEPUutilities.Vector3 Centre { get; set; }
}
