/*
 * Answers whether a die entity is linked to any dice tray slot. The first method checks each
 * slot's current UserData in the DiceRollerEntityManager's slot list. The other two walk every
 * tray entity and look up the DiceTraySlotComponent of each of its slots, matching on OldUserData.
 * The last method also requires that same slot to be InTray with no pending NextAction.
 */
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Galmeren.DiceRoller.Systems;
using Galmeren.EntityComponentSystem;
using System.Collections.Generic;
using System.Linq;

namespace Galmeren.DiceRoller.Extensions
{
    public static class EntityManagerExtensions
    {
        /// <summary>
        /// Stops at the first match. A slot whose UserData is null is skipped, because the
        /// null-conditional call yields null, and null is not equal to true.
        /// </summary>
        public static bool IsEntityInAnyDiceTray(this DiceRollerEntityManager entityManager, Entity userData)
        {
            bool isInDiceTray = false;
            List<DiceTraySlotComponent> allDiceTraySlotComponents = entityManager.DiceTraySlotComponents;

            for (int i = 0; i < allDiceTraySlotComponents.Count; i++)
            {
                if (allDiceTraySlotComponents[i].UserData?.Equals(userData) == true)
                {
                    isInDiceTray = true;
                    break;
                }
            }

            return isInDiceTray;
        }

        public static bool IsEntityAssociatedWithAnyDiceTraySlot(this EntityManager entityManager, Entity userData)
        {
            bool isAssociatedWithSlot = false;

            // All trays are visited without an early exit. The |= operator keeps the result true
            // once any tray has matched.
            foreach (Entity diceTrayEntity in entityManager.GetAllEntitiesPossessingComponentOfType<DiceTrayComponent>())
            {
                var diceTray = entityManager.GetComponentForEntity<DiceTrayComponent>(diceTrayEntity);
                // Select is lazy, so slot components are looked up only as Any enumerates them,
                // and Any stops at the first matching slot in each tray.
                var diceTraySlotComponents = diceTray.Slots.Select(x => entityManager.GetComponentForEntity<DiceTraySlotComponent>(x));
                isAssociatedWithSlot |= diceTraySlotComponents.Any(x => x.OldUserData != null && x.OldUserData.Equals(userData));
            }

            return isAssociatedWithSlot;
        }

        public static bool IsEntityFullyInDiceTraySlotAndNotTransitioning(this EntityManager entityManager, Entity userData)
        {
            bool isInSlot = false;

            foreach (Entity diceTrayEntity in entityManager.GetAllEntitiesPossessingComponentOfType<DiceTrayComponent>())
            {
                var diceTray = entityManager.GetComponentForEntity<DiceTrayComponent>(diceTrayEntity);
                var diceTraySlotComponents = diceTray.Slots.Select(x => entityManager.GetComponentForEntity<DiceTraySlotComponent>(x));
                // All four conditions must hold for the same slot; a match on OldUserData alone
                // while transitioning returns false.
                isInSlot |= diceTraySlotComponents.Any(x => x.OldUserData != null 
                                                         && x.OldUserData.Equals(userData)
                                                         && x.DiceTrayTransitionState == DiceTrayTransitionState.InTray
                                                         && x.NextAction == null);
            }

            return isInSlot;
        }
    }
}
