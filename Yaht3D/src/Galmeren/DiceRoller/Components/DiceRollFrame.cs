/*
 * Holds one recorded step of a dice roll: die transforms, die-to-die collisions and die-to-floor
 * collisions, each in its own list.
 */
using Galmeren.DiceRoller.Events;

namespace Galmeren.DiceRoller.Components;

public class DiceRollFrame
{
    /// <summary>
    /// The lists are get-only, so a reused frame must be emptied with Clear rather than given new
    /// lists.
    /// </summary>
    public List<DieTransformUpdatedEventArgs> DiceTransforms { get; } = new();
    public List<DieCollidedWithDieEventArgs> DieCollisions { get; } = new();
    public List<DieCollidedWithFloorEventArgs> FloorCollisions { get; } = new();

    public void AddDieCollision(DieCollidedWithDieEventArgs collisionEventArgs)
    {
        DieCollisions.Add(collisionEventArgs);
    }

    public void AddFloorCollision(DieCollidedWithFloorEventArgs collisionEventArgs)
    {
        FloorCollisions.Add(collisionEventArgs);
    }
}
