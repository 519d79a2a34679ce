/*
 * Component flagging whether an entity's physics object is active.
 */
using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.Components;

public class PhysicsInitialisationComponent : Component
{
    public bool IsPhysicsObjectActive { get; set; }
}
