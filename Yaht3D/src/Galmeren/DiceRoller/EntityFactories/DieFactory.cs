/*
 * Builds a die entity from a die specification. It attaches a render mesh, a die component with
 * the spec's faces and scoring direction, and a BEPU convex hull built from the spec's vertices.
 * It also attaches a dice-area scene id, empty transform and outcome components, and a replay
 * component. The replay component's scale matrix, from CreateScale, sizes the render model to the
 * physics hull plus its collision margin.
 */
using System;
using BEPUphysics.CollisionShapes.ConvexShapes;
using BEPUphysics.Entities.Prefabs;
using Galmeren.BepuExtensions;
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Space = BEPUphysics.Space;

namespace Galmeren.DiceRoller.EntityFactories;

/// <summary>
/// This class generates die entities for use in the 3d dice area.
/// </summary>
public static class DieFactory
{
    /// <summary>
    /// The same mass goes to the hull and to PhysicsComponent.DynamicMass, so the two values match.
    /// </summary>
    private const float DieMass = 0.5f;
    private const float dieCollisionMargin = 0.03f;
    private static readonly Random Rand = new();

    /// <summary>
    /// Generates a die entity for use in the 3d dice area.
    /// </summary>
    public static Entity CreateDie(DieSpecification dieSpec, EntityManager entityManager, string? id = null)
    {
        // Without an id, the die gets a new GUID string.
        id ??= Guid.NewGuid().ToString();

        var entity = entityManager.CreateEntity();

        var meshComponent = new MeshComponent
        {
            IsVisible = true, Model = dieSpec.RenderModel, Texture = dieSpec.Texture, DrawShadow = true
        };
        var dieComponent = new DieComponent(id)
        {
            DieFaces = dieSpec.Faces.ToList(), ScoringFace = dieSpec.ScoringFace, DiceTypeName = dieSpec.Name
        };

        // The die starts at height 1.5, with a yaw, pitch and roll each in [0, 1) radians from
        // NextDouble.
        var motionState = new BEPUphysics.EntityStateManagement.MotionState
        {
            Position = new BEPUutilities.Vector3(0, 1.5f, 0),
            Orientation = BEPUutilities.Quaternion.CreateFromYawPitchRoll((float)Rand.NextDouble(), (float)Rand.NextDouble(),
                (float)Rand.NextDouble())
        };

        var rigidBody = new ConvexHull(motionState, dieSpec.Vertices.Select(x => x.ToBepuVector3()).ToList(), DieMass);
        // Tag links the rigid body back to its entity, so code that only has the body can find the
        // entity.
        rigidBody.Tag = entity;
        rigidBody.Material.Bounciness = 0.86f;
        rigidBody.CollisionInformation.Shape.CollisionMargin = dieCollisionMargin;
        rigidBody.AngularDamping = 0.05f;
        rigidBody.Material.KineticFriction = 0.18f;

        var physicsComponent = new PhysicsComponent()
        {
            RigidBody = rigidBody, DynamicMass = DieMass
        };

        var sceneIdComponent = new SceneIdComponent
        {
            SceneIdentifier = SceneIdentifier.DiceArea
        };
        
        var transformComponent = new TransformComponent();

        var fixOutcomeComponent = new FixOutcomeComponent();

        // Only a spec named exactly "d6" takes the box-width scaling path.
        var replayComponent = new ReplayTransformComponent
        {
            ScaleMatrix = CreateScale(dieSpec.PhysicsModel, dieSpec.RenderModel, dieSpec.Name == "d6")
        };
        
        entityManager.AddComponentToEntity(meshComponent, entity);
        entityManager.AddComponentToEntity(dieComponent, entity);
        entityManager.AddComponentToEntity(physicsComponent, entity);
        entityManager.AddComponentToEntity(sceneIdComponent, entity);
        entityManager.AddComponentToEntity(transformComponent, entity);
        entityManager.AddComponentToEntity(fixOutcomeComponent, entity);
        entityManager.AddComponentToEntity(replayComponent, entity);

        return entity;
    }

    private static Matrix CreateScale(Model scaleToModel, Model scaleFromModel, bool isD6)
    {
        if (isD6)
        {
            var toAabb = BoundingBox.CreateFromPoints((scaleToModel.Tag as VertexPositionNormalTexture[])
                .Select(p => p.Position));
            var fromAabb = BoundingBox.CreateFromPoints((scaleFromModel.Tag as VertexPositionNormalTexture[])
                .Select(p => p.Position));

            // Physics width plus the margin on both sides, divided by render width; e.g. widths
            // 1.0 and 2.0 give (1.0 + 0.06) / 2.0 = 0.53.
            var scaleX = (toAabb.Max.X - toAabb.Min.X) + dieCollisionMargin * 2;
            var d6Std = fromAabb.Max.X - fromAabb.Min.X;

            var scale = scaleX / d6Std;

            return Matrix.CreateScale(scale);
        }
        else
        {
            // Other dice compare the first mesh's bounding-sphere radii; e.g. physics radius 0.5
            // plus 0.03 over render radius 1.06 gives 0.5.
            var toRadiusWithDefaultCollisionMargin = scaleToModel.Meshes[0].BoundingSphere.Radius + dieCollisionMargin;
            var fromRadius = scaleFromModel.Meshes[0].BoundingSphere.Radius;

            return Matrix.CreateScale(toRadiusWithDefaultCollisionMargin / fromRadius);
        }
    }
}
