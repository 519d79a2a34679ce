/*
 * Component with an entity's scale matrix, world transform, position and orientation; Copy
 * overwrites all four from another instance.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Components;

public class TransformComponent : Component
{
    public Matrix ScaleMatrix;
    public Matrix WorldTransform;
    public Vector3 Position;
    public Quaternion Orientation;

    /// <summary>
    /// All four fields are structs, so values are copied, and later changes to the source leave
    /// this instance unchanged.
    /// </summary>
    public void Copy(TransformComponent transformComponent)
    {
        ScaleMatrix = transformComponent.ScaleMatrix;
        WorldTransform = transformComponent.WorldTransform;
        Position = transformComponent.Position;
        Orientation = transformComponent.Orientation;
    }
}
