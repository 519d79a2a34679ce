/*
 * Component describing one dice tray: its id, scaling matrix, orientation, slot entities, and
 * whether the first touch hit the tray.
 */
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Components;

public class DiceTrayComponent : Component
{
    public string Id { get; set; }
    public Matrix ScalingMatrix { get; set; }
    public DiceTrayOrientation Orientation { get; set; }
    public Entity[] Slots { get; set; }
    public bool DidFirstTouchHitDiceTray { get; set; }
}
