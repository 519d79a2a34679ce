/*
 * Carries one die entity's world transform, position and orientation, as stored in recorded roll
 * frames.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Components;

public class DieTransformUpdatedEventArgs
{
    public Entity Entity { get; set; }
    public Matrix WorldTransform;
    public Vector3 Position;
    public Quaternion Orientation;
}
