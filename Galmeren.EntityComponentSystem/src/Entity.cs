/*
 * Entities are identified only by a uint id: equality and hashing both use Id, and
 * GetOrCreateEntity keeps one shared instance per id in a static cache.
 */
using System.Collections.Generic;

namespace Galmeren.EntityComponentSystem
{
    public class Entity
    {
        /// <summary>
        /// Incremented by the constructor and decremented by the finalizer; entities held in
        /// CachedEntities stay referenced, so they are not finalized while cached.
        /// </summary>
        private static int Count = 0;
        private static readonly Dictionary<uint, Entity> CachedEntities = new Dictionary<uint, Entity>();

        public static Entity GetOrCreateEntity(uint id)
        {
            if (!CachedEntities.TryGetValue(id, out var entity))
            {
                entity = new Entity(id);
                CachedEntities[id] = entity;
            }

            return entity;
        }

        public Entity(uint id)
        {
            Id = id;
            Count++;
        }

        ~Entity()
        {
            Count--;
        }

        public uint Id { get; }

        public override bool Equals(object obj)
        {
            var otherEntity = obj as Entity;

            if (otherEntity == null)
            {
                return false;
            }

            return Id == otherEntity.Id;
        }

        public override int GetHashCode()
        {
            // In the default unchecked context, ids above int.MaxValue wrap, e.g. 4294967295
            // becomes -1.
            return (int)Id;
        }
    }
}
