/*
 * Keeps two indexes keyed by a component's full type name: one maps entity id to component, the
 * other lists the entities holding that type. CreateEntity issues ids and records them in
 * Entities; the add, remove and RemoveEntity methods keep both indexes in step; the getters look
 * up by the generic type's full name. Entity objects come from Entity's static cache, so a given
 * id always yields the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galmeren.EntityComponentSystem
{
    public class EntityManager
    {
        /// <summary>
        /// Every type with no entities gets this same instance.
        /// </summary>
        private readonly List<Entity> _emptyEntityList = new List<Entity>();

        public EntityManager()
        {
            Entities = new List<uint>();
            ComponentsByType = new Dictionary<string, Dictionary<uint, Component>>();
            EntitiesContainingComponentType = new Dictionary<string, List<Entity>>();
            // Ids start at 1, so 0 is only issued by the fallback scan.
            LowestUnassignedId = 1;
        }

        public List<uint> Entities { get; set; }
        public Dictionary<string, Dictionary<uint, Component>> ComponentsByType { get; set; }
        public Dictionary<string, List<Entity>> EntitiesContainingComponentType { get; set; }
        public uint LowestUnassignedId { get; set; }

        private uint GenerateNewId()
        {
            // First, we generate the next available sequential ID.
            if(LowestUnassignedId < UInt32.MaxValue)
            {
                // Post-increment returns the current value then advances, e.g. the first call
                // returns 1 and leaves 2; UInt32.MaxValue itself is never issued here.
                return LowestUnassignedId++;
            }

            // If that isn't possible, search through the existing IDs and return the first one not in use.
            for (uint i = 0; i < UInt32.MaxValue; i++)
            {
                // Each Contains walks the whole list, so this scan is slow, but it reuses ids
                // freed by RemoveEntity.
                if (!Entities.Contains(i))
                {
                    return i;
                }
            }

            // If we've gone through all the IDs and get to this point, something has gone very wrong.
            throw new IndexOutOfRangeException("ERROR: No available entity IDs");
        }

        public Entity CreateEntity()
        {
            var newId = GenerateNewId();
            Entities.Add(newId);

            return Entity.GetOrCreateEntity(newId);
        }

        public virtual void AddComponentToEntity(Component component, Entity entity)
        {
            // Add the component to the ComponentsByType dictionary.
            Dictionary<uint, Component> componentsByEntity = null;

            // Keyed by the runtime type, so a subclass component is stored under its own name and
            // not found by a lookup on its base type.
            if (!ComponentsByType.TryGetValue(component.GetType().FullName, out componentsByEntity))
            {
                componentsByEntity = new Dictionary<uint, Component>();
                ComponentsByType[component.GetType().FullName] = componentsByEntity;
            }

            // Add the Entity to EntitiesContainingComponentType.
            List<Entity> entitiesContainingComponentType;
            if (!EntitiesContainingComponentType.TryGetValue(component.GetType().FullName,
                out entitiesContainingComponentType))
            {
                entitiesContainingComponentType = new List<Entity>();
                EntitiesContainingComponentType[component.GetType().FullName] = entitiesContainingComponentType;
            }

            // A component that replaces one of its type leaves the entity listed once.
            if (!componentsByEntity.ContainsKey(entity.Id))
            {
                entitiesContainingComponentType.Add(entity);
            }
            // The indexer replaces an existing component of the same type.
            componentsByEntity[entity.Id] = component;
        }

        public virtual void RemoveComponentFromEntity(Component component, Entity entity)
        {
            // Remove the component from the ComponentsByType dictionary.
            Dictionary<uint, Component> allComponentsByEntity = null;

            if (ComponentsByType.TryGetValue(component.GetType().FullName, out allComponentsByEntity))
            {
                // Removal goes by entity id, so any component of the same type removes the stored
                // one.
                allComponentsByEntity.Remove(entity.Id);
            }
            
            // Remove the Entity from EntitiesContainingComponentType.
            List<Entity> entitiesContainingComponentType;

            if (EntitiesContainingComponentType.TryGetValue(component.GetType().FullName,
                out entitiesContainingComponentType))
            {
                // List.Remove matches through Entity.Equals, so any instance with the same Id is
                // removed.
                entitiesContainingComponentType.Remove(entity);
            }
        }

        public T GetComponentForEntity<T>(Entity entity)
            where T : Component
        {
            Component entityComponent = null;
            ComponentsByType.TryGetValue(typeof(T).FullName, out var allTypedComponentsByEntity);
            allTypedComponentsByEntity?.TryGetValue(entity.Id, out entityComponent);

            // Gives null when either the type or the entity has no entry.
            return (T) entityComponent;
        }

        public virtual void RemoveEntity(Entity entity)
        {
            // Empty inner dictionaries and lists are left in place after removal.
            foreach (var entry in ComponentsByType.Values)
            {
                entry.Remove(entity.Id);
            }

            foreach (var entry in EntitiesContainingComponentType.Values)
            {
                entry.Remove(entity);
            }
            
            // The sequential counter is not rewound, so this id comes back only through the
            // fallback scan.
            Entities.Remove(entity.Id);
        }

        public List<T> GetAllComponentsOfType<T>()
            where T : Component
        {
            if (ComponentsByType.ContainsKey(typeof(T).FullName))
            {
                // Values stored under T's full name are instances of that type, so the cast holds;
                // the result is a new list.
                return ComponentsByType[typeof(T).FullName].Values.Cast<T>().ToList();
            }

            return new List<T>();
        }

        public List<Entity> GetAllEntitiesPossessingComponentOfType<T>()
        where T : Component
        {
            EntitiesContainingComponentType.TryGetValue(typeof(T).FullName, out var entitiesList);

            // This is the live internal list, not a copy, so later adds and removes show up in it.
            return entitiesList ?? _emptyEntityList;
        }

        public List<Entity> GetAllEntitiesPossessingComponentOfType<T>(Predicate<T> predicate)
            where T : Component
        {
            List<Entity> entities = new List<Entity>();

            if (ComponentsByType.TryGetValue(typeof(T).FullName, out var allComponentsOfType))
            {
                foreach (var entityId in allComponentsOfType.Keys)
                {
                    if (predicate(allComponentsOfType[entityId] as T))
                    {
                        // Hands back the cached instance for the id, keeping results equal to
                        // those from CreateEntity.
                        entities.Add(Entity.GetOrCreateEntity(entityId));
                    }
                }
            }

            return entities;
        }
    }
}
