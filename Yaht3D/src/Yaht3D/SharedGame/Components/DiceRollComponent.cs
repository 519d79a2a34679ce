/*
 * An entity component that carries one flag telling whether the dice are currently rolling.
 */
using Galmeren.EntityComponentSystem;

namespace Yaht3D.SharedGame.Components
{
    public class DiceRollComponent : Component
    {
        public DiceRollComponent()
        {
        }

        public bool IsDiceRolling { get; set; }
    }
}
