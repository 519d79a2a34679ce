/*
 * Builds six massless BEPU boxes that enclose the dice: a floor, a ceiling and four walls. Each
 * box is one unit thick and is placed so that its inner face lies on the bounds given by the spec.
 * The enclosure is centred on x and z, and the floor's top sits at y = 0. Each box is stored as a
 * PhysicsComponent on its own new entity. A further entity, created first, receives a
 * ContainingBoxComponent that holds the panels' centre coordinates and their midpoint.
 */
using BEPUphysics.Entities.Prefabs;
using BEPUutilities;
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.Initialisation;
using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.EntityFactories
{
    public static class ContainingBoxFactory
    {
        /// <summary>
        /// Each panel is one unit thick; half of that is added outward to each centre so the inner
        /// face lands exactly on the spec's bound.
        /// </summary>
        private const float Thickness = 1.0f;
        private const float HalfThickness = Thickness * 0.5f;

        public static void Create(ContainingBoxSpec spec, EntityManager entityManager)
        {
            Entity containingBoxEntity = entityManager.CreateEntity();

            // With a thickness of 1 the floor's centre is at y = -0.5, so its top face is at y =
            // 0. Every panel is 100 units in its other two dimensions, whatever size the spec
            // gives.
            Box floor = new Box(new Vector3(0, -HalfThickness, 0),
                                100.0f, Thickness, 100.0f);

            Box ceiling = new Box(new Vector3(0, spec.Height + HalfThickness, 0),
                                  100.0f, Thickness, 100.0f);

            // With a Width of 10 the left wall's centre is at x = -5.5, which puts its inner face
            // at x = -5.
            Box leftWall = new Box(new Vector3(-spec.Width/2.0f - HalfThickness, spec.Height/2.0f, 0),
                                   Thickness, 100.0f, 100.0f);

            Box rightWall = new Box(new Vector3(spec.Width/2.0f + HalfThickness, spec.Height/2.0f, 0),
                                    Thickness, 100.0f, 100.0f);

            Box frontWall = new Box(new Vector3(0, spec.Height/2.0f, spec.Length/2.0f + HalfThickness),
                                    100.0f, 100.0f, Thickness);

            Box backWall = new Box(new Vector3(0, spec.Height/2.0f, -spec.Length/2.0f - HalfThickness),
                                   100.0f, 100.0f, Thickness);

            // The string tags name each panel on its BEPU entity. The floor gets higher friction
            // than the walls, while the ceiling keeps the default material.
            floor.Tag = "floor";
            floor.Material.Bounciness = 0.7f;
            floor.Material.KineticFriction = 0.7f;
            floor.Material.StaticFriction = 0.8f;

            ceiling.Tag = "ceiling";

            leftWall.Tag = "leftWall";

            rightWall.Tag = "rightWall";

            frontWall.Tag = "frontWall";

            backWall.Tag = "backWall";

            // The walls share the floor's bounciness of 0.7 but have a much lower kinetic friction
            // of 0.2. Their static friction is left at its default.
            leftWall.Material.Bounciness = frontWall.Material.Bounciness = backWall.Material.Bounciness = rightWall.Material.Bounciness = 0.7f;

            leftWall.Material.KineticFriction = frontWall.Material.KineticFriction = backWall.Material.KineticFriction = rightWall.Material.KineticFriction = 0.2f;

            // Each panel goes on a fresh entity, separate from containingBoxEntity, which only
            // carries the bounds component.
            entityManager.AddComponentToEntity(new PhysicsComponent { RigidBody = floor }, entityManager.CreateEntity());
            entityManager.AddComponentToEntity(new PhysicsComponent { RigidBody = ceiling }, entityManager.CreateEntity());
            entityManager.AddComponentToEntity(new PhysicsComponent { RigidBody = leftWall }, entityManager.CreateEntity());
            entityManager.AddComponentToEntity(new PhysicsComponent { RigidBody = rightWall }, entityManager.CreateEntity());
            entityManager.AddComponentToEntity(new PhysicsComponent { RigidBody = backWall }, entityManager.CreateEntity());
            entityManager.AddComponentToEntity(new PhysicsComponent { RigidBody = frontWall }, entityManager.CreateEntity());
            // The bounds are the panel centres, not their inner faces, so they sit half a
            // thickness outside the space the dice can use. For a Width of 10, Left is -5.5 and
            // Right is 5.5.
            ContainingBoxComponent containingBox = new ContainingBoxComponent
            {
                Bottom = floor.Position.Y,
                Top = ceiling.Position.Y,
                Left = leftWall.Position.X,
                Right = rightWall.Position.X,
                Back = backWall.Position.Z,
                Front = frontWall.Position.Z
            };

            // The centre is the midpoint of opposite bounds. For example, a Height of 8 gives
            // Bottom -0.5 and Top 8.5, so centreY is 4.
            float centreX = (containingBox.Left + containingBox.Right) / 2.0f;
            float centreY = (containingBox.Bottom + containingBox.Top) / 2.0f;
            float centreZ = (containingBox.Back + containingBox.Front) / 2.0f;
            containingBox.Centre = new Vector3(centreX, centreY, centreZ);

            entityManager.AddComponentToEntity(containingBox, containingBoxEntity);
        }
    }
}
