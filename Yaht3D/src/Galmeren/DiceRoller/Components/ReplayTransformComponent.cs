/*
 * Component storing a scale matrix and a world transform, position and orientation; DieFactory
 * sets the scale when it creates a die.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Components;

public class ReplayTransformComponent : Component
{
    public Matrix ScaleMatrix { get; set; }
    public Matrix WorldTransform { get; set; }
    public Vector3 Position { get; set; }
    public Quaternion Orientation;
}
