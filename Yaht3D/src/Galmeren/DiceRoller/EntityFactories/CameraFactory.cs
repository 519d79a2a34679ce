/*
 * Builds the perspective camera entity for the dice-area scene from a CameraSpec. The spec's pixel
 * rectangle becomes a MonoGame Viewport, and that viewport's aspect ratio and the spec's angle,
 * near and far values build the projection. A camera component and a DiceArea scene tag are then
 * attached to one new entity through the entity manager.
 */
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Galmeren.DiceRoller.Initialisation;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Galmeren.DiceRoller.EntityFactories
{
    public static class CameraFactory
    {
        public static Entity Create(CameraSpec cameraSpec, GraphicsDevice graphicsDevice, EntityManager entityManager)
        {
            // The viewport is built first because its AspectRatio is needed by the projection
            // below.
            Viewport viewport = new Viewport(cameraSpec.Viewport.ViewportX, cameraSpec.Viewport.ViewportY, 
                                             cameraSpec.Viewport.ViewportWidth, cameraSpec.Viewport.ViewportHeight);

            CameraComponent cameraComponent = new CameraComponent
            {
                Position = cameraSpec.Position,
                LookingAt = cameraSpec.LookingAt,
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView((float)Math.PI / cameraSpec.FieldOfViewDenominator, viewport.AspectRatio, 
                                                                       cameraSpec.NearPlaneDistance, cameraSpec.FarPlaneDistance),
                Up = cameraSpec.Up,
                Viewport = viewport
            };

            SceneIdComponent sceneIdComponent = new SceneIdComponent
            {
                SceneIdentifier = SceneIdentifier.DiceArea
            };

            // The entity is created only after both components exist, and both are attached to
            // this same entity before it is returned.
            Entity cameraEntity = entityManager.CreateEntity();
            entityManager.AddComponentToEntity(cameraComponent, cameraEntity);
            entityManager.AddComponentToEntity(sceneIdComponent, cameraEntity);
            return cameraEntity;
        }
    }
}
