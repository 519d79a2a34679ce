/*
 * Component holding a target outcome and a correction rotation, which is identity by default.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Components;

public class FixOutcomeComponent : Component
{
    public string Outcome { get; set; }
    public Quaternion OutcomeCorrection = Quaternion.Identity;
}
