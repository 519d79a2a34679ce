/*
 * Casts a ray through the physics world's BEPU space and returns the game Entity stored in the Tag
 * of the BEPU entity it hits. Only entries that pass the caller's tag filter are considered. If
 * nothing passes and is hit, the method returns null.
 */
using BEPUphysics.BroadPhaseEntries;
using BEPUphysics.BroadPhaseEntries.MobileCollidables;
using Galmeren.BepuExtensions;
using Galmeren.DiceRoller.Components;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using System;

namespace Galmeren.DiceRoller.Extensions
{
    public static class PhysicsWorldComponentExtensions
    {
        public static Entity RayCast(this PhysicsWorldComponent physicsWorld, Vector3 rayOrigin, Vector3 rayDirection, Predicate<object> tagFilter)
        {
            Entity entity = null;

            // MonoGame vectors are converted to BEPU types here, and the direction is passed on
            // without being normalized. If the hit entity's Tag is not an Entity, the as-cast
            // yields null.
            if (physicsWorld.Space.RayCast(new BEPUutilities.Ray(rayOrigin.ToBepuVector3(), rayDirection.ToBepuVector3()), Filter(tagFilter), out var result))
            {
                entity = ((result.HitObject as EntityCollidable).Entity.Tag as Entity);
            }

            return entity;
        }

        /// <summary>
        /// Rejects any broad-phase entry that is not an EntityCollidable before the predicate sees
        /// it. Because of this, the cast on the hit object in RayCast cannot fail.
        /// </summary>
        private static Func<BroadPhaseEntry, bool> Filter(Predicate<object> tagFilter)
        {
            return broadPhaseEntry =>
            {
                EntityCollidable entityCollidable = broadPhaseEntry as EntityCollidable;
                return entityCollidable is not null && tagFilter(entityCollidable.Entity.Tag);
            };
        }
    }
}
