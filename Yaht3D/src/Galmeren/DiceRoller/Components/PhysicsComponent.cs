using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.Components;

public class PhysicsComponent : Component
{
    public BEPUphysics.Entities.Entity RigidBody { get; set; }

    /// <summary>
    /// This is the same value as Mass property in Entity.
    /// </summary>
    public float DynamicMass { get; set; }
}
