/*
 * Component holding the BEPU physics space that rigid bodies live in.
 */
using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.Components;

public class PhysicsWorldComponent : Component
{
    public BEPUphysics.Space Space { get; set; }
}
