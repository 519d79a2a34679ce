/*
 * Exercises the entity-component store on its own. Entities get distinct identities, components
 * are attached per entity and found by type, and entities are listed by component type with an
 * optional predicate. Removing a component or a whole entity takes it out of every listing. Two
 * private component types give the test one component type that carries data and one that does
 * not.
 */
using Galmeren.EntityComponentSystem;
using Xunit;

namespace Yaht3D.Tests
{
    public class EntityManagerTests
    {
        private class PositionComponent : Component
        {
            public int X { get; set; }
        }

        private class TagComponent : Component
        {
        }

        [Fact]
        public void ComponentsAreAddedFoundListedAndRemovedPerEntity()
        {
            var manager = new EntityManager();
            var first = manager.CreateEntity();
            var second = manager.CreateEntity();
            Assert.NotEqual(first, second);

            manager.AddComponentToEntity(new PositionComponent { X = 1 }, first);
            manager.AddComponentToEntity(new PositionComponent { X = 2 }, second);
            manager.AddComponentToEntity(new TagComponent(), second);

            Assert.Equal(2, manager.GetComponentForEntity<PositionComponent>(second).X);
            Assert.Null(manager.GetComponentForEntity<TagComponent>(first));
            // The listing is compared as a sequence, so the expected order is the order in which
            // the components were added: first, then second.
            Assert.Equal(new[] { first, second }, manager.GetAllEntitiesPossessingComponentOfType<PositionComponent>());
            // Only second passes X > 1, since first has X 1 and second has X 2.
            Assert.Equal(new[] { second }, manager.GetAllEntitiesPossessingComponentOfType<PositionComponent>(p => p.X > 1));

            manager.RemoveComponentFromEntity(manager.GetComponentForEntity<PositionComponent>(first), first);
            Assert.Null(manager.GetComponentForEntity<PositionComponent>(first));
            Assert.Equal(new[] { second }, manager.GetAllEntitiesPossessingComponentOfType<PositionComponent>());

            // Removing the entity takes all its components with it: no PositionComponent holder
            // remains, the TagComponent listing is empty and the id leaves Entities.
            manager.RemoveEntity(second);
            Assert.Empty(manager.GetAllEntitiesPossessingComponentOfType<PositionComponent>());
            Assert.Empty(manager.GetAllComponentsOfType<TagComponent>());
            Assert.DoesNotContain(second.Id, manager.Entities);

            // A component replaced by one of its type leaves the entity listed once, and unlisted once removed.
            manager.AddComponentToEntity(new PositionComponent { X = 3 }, first);
            // Second add of the same type on first; a duplicate entry for first would fail the
            // sequence check below.
            manager.AddComponentToEntity(new PositionComponent { X = 4 }, first);
            Assert.Equal(new[] { first }, manager.GetAllEntitiesPossessingComponentOfType<PositionComponent>());
            manager.RemoveComponentFromEntity(manager.GetComponentForEntity<PositionComponent>(first), first);
            Assert.Empty(manager.GetAllEntitiesPossessingComponentOfType<PositionComponent>());
        }
    }
}
