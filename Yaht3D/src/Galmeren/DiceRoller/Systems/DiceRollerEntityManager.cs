/*
 * Extends the entity manager with typed lists of camera, physics, dice tray and dice tray slot
 * components, which systems can iterate directly. Adding a component registers it in a per-type
 * dictionary keyed by entity id and in a per-type entity list, creating either one on first use.
 * It then appends the component to its matching typed list, if it has one. Removal undoes each
 * step. Removing an entity first clears its entries from the typed lists and then hands off to the
 * base removal.
 */
using System.Collections.Generic;
using Galmeren.EntityComponentSystem;
using Galmeren.DiceRoller.Components;

namespace Galmeren.DiceRoller.Systems {
    public class DiceRollerEntityManager : EntityManager {
        public List<CameraComponent> CameraComponents { get; } = new();
        public List<PhysicsComponent> PhysicsComponents { get; } = new();
        public List<DiceTrayComponent> DiceTrayComponents { get; } = new();
        public List<DiceTraySlotComponent> DiceTraySlotComponents { get; } = new();


        public override void AddComponentToEntity(Component component, Entity entity) {
            // Keys are the component's runtime type full name, so a subclass is stored under its
            // own name rather than under its base type's name.
            if (!ComponentsByType.TryGetValue(component.GetType().FullName, out Dictionary<uint, Component> entityIdComponentDictionary)) {
                entityIdComponentDictionary = new Dictionary<uint, Component>();
                ComponentsByType[component.GetType().FullName] = entityIdComponentDictionary;
            }
            if (!EntitiesContainingComponentType.TryGetValue(component.GetType().FullName, out List<Entity> entities)) {
                entities = new List<Entity>();
                EntitiesContainingComponentType[component.GetType().FullName] = entities;
            }
            // Pattern matching on the runtime type picks the list; other component types go only
            // into the dictionaries.
            switch (component) {
                case CameraComponent camComponent:
                    CameraComponents.Add(camComponent);
                    break;
                case PhysicsComponent physicsComponent:
                    PhysicsComponents.Add(physicsComponent);
                    break;
                case DiceTrayComponent diceTrayComponent:
                    DiceTrayComponents.Add(diceTrayComponent);
                    break;
                case DiceTraySlotComponent diceTraySlotComponent:
                    DiceTraySlotComponents.Add(diceTraySlotComponent);
                    break;
            }
            // Adding a second component of the same type to one entity replaces the dictionary
            // entry, but it appends the entity and the typed-list item a second time.
            entities.Add(entity);
            entityIdComponentDictionary[entity.Id] = component;
        }

        public override void RemoveComponentFromEntity(Component component, Entity entity) {
            // Lookups that find no entry are skipped, so removing a component type that was never
            // registered changes nothing in the dictionaries.
            if (ComponentsByType.TryGetValue(component.GetType().FullName, out Dictionary<uint, Component> entityIdComponentDictionary)) entityIdComponentDictionary.Remove(entity.Id);
            // List.Remove removes only the first matching occurrence of the entity.
            if (EntitiesContainingComponentType.TryGetValue(component.GetType().FullName, out List<Entity> entities)) entities.Remove(entity);
            switch (component) {
                case CameraComponent camComponent:
                    CameraComponents.Remove(camComponent);
                    break;
                case PhysicsComponent physicsComponent:
                    PhysicsComponents.Remove(physicsComponent);
                    break;
                case DiceTrayComponent diceTrayComponent:
                    DiceTrayComponents.Remove(diceTrayComponent);
                    break;
                case DiceTraySlotComponent diceTraySlotComponent:
                    DiceTraySlotComponents.Remove(diceTraySlotComponent);
                    break;
            }
        }

        public override void RemoveEntity(Entity entity) {
            // Components are looked up before base.RemoveEntity runs, while they are still
            // registered. When the entity lacks one of these types, that Remove call finds nothing
            // to remove.
            CameraComponents.Remove(GetComponentForEntity<CameraComponent>(entity));
            PhysicsComponents.Remove(GetComponentForEntity<PhysicsComponent>(entity));
            DiceTrayComponents.Remove(GetComponentForEntity<DiceTrayComponent>(entity));
            DiceTraySlotComponents.Remove(GetComponentForEntity<DiceTraySlotComponent>(entity));
            base.RemoveEntity(entity);
        }
    }
}
