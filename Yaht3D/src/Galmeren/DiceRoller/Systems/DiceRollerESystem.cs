/*
 * Base class for the dice roller systems. It exposes the entity manager typed as
 * DiceRollerEntityManager so its component lists can be reached.
 */
using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.Systems {
    public abstract class DiceRollerESystem : ESystem {

        protected DiceRollerESystem(DiceRollerEntityManager entityManager) : base(entityManager) {
        }

        protected DiceRollerEntityManager EntityManager => (DiceRollerEntityManager)base.EntityManager;
    }
}
