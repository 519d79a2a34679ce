/*
 * Keeps the physics box that holds the dice matched to the on-screen dice area, and sends back any
 * die that leaves it. Initialize must run first: it caches the single containing box component and
 * the dice-area camera. Update compares the box's screen rectangle and the camera's viewport
 * bounds, projection, view matrix and viewport offset with cached copies. Only when one of these
 * has changed does it project the rectangle's corners onto a floor plane, move the front and back
 * walls to match, and copy the wall positions into the box bounds. Then, every frame, each die
 * outside the bounds gets a teleport event aimed at the box centre.
 */
using System.Linq;
using Galmeren.DiceRoller.Systems;
using Galmeren.DiceRoller.Events;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Prism.Events;
using Yaht3D.SharedGame.ResolutionIndependence;
using Galmeren.BepuExtensions;
using Galmeren.DiceRoller.Extensions;
using Microsoft.Xna.Framework.Graphics;
using BEPUutilities.Threading;

namespace Galmeren.DiceRoller.Systems {
    public class ContainingBoxSystem : DiceRollerESystem {
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// These fields start at default values, so the first Update recalculates unless every
        /// input still equals its default.
        /// </summary>
        Components.ContainingBoxComponent _containingBoxComponent;
        Components.CameraComponent _diceAreaCameraComponent;
        private Viewport _previousViewport;
        private Matrix _previousProjectionMatrix;
        private Matrix _previousViewMatrix;
        private Vector2 _previousViewportPositionOffset;
        private Rectangle _previousScreenSpaceInVirtualCoords;

        public ContainingBoxSystem(IEventAggregator eventAggregator, DiceRollerEntityManager entityManager) : base(entityManager) {
            this.eventAggregator = eventAggregator;
        }

        public override void Initialize() {
            // Single throws unless exactly one entity has a containing box component.
            Entity containingBoxEntity = EntityManager.GetAllEntitiesPossessingComponentOfType<Components.ContainingBoxComponent>().Single();
            _containingBoxComponent = EntityManager.GetComponentForEntity<Components.ContainingBoxComponent>(containingBoxEntity);

            // First throws if no camera entity has the dice-area scene id. Each camera entity
            // checked needs a SceneIdComponent, because its SceneIdentifier is read directly.
            Entity diceAreaCameraEntity = EntityManager.GetAllEntitiesPossessingComponentOfType<Components.CameraComponent>().First(x => EntityManager.GetComponentForEntity<Components.SceneIdComponent>(x).SceneIdentifier == DataModels.SceneIdentifier.DiceArea);
            _diceAreaCameraComponent = EntityManager.GetComponentForEntity<Components.CameraComponent>(diceAreaCameraEntity);

        }

        public override void Update(GameTime gameTime) {
            // The viewport is compared only by its Bounds, so a change to its depth range alone
            // does not trigger a recalculation.
            if (_previousScreenSpaceInVirtualCoords != _containingBoxComponent.ScreenSpaceInVirtualCoordinates || _previousViewport.Bounds != _diceAreaCameraComponent.Viewport.Bounds || _previousProjectionMatrix != _diceAreaCameraComponent.ProjectionMatrix || _previousViewMatrix != _diceAreaCameraComponent.ViewMatrix || _previousViewportPositionOffset != _diceAreaCameraComponent.ViewportPositionOffset)
            {
                _previousScreenSpaceInVirtualCoords = _containingBoxComponent.ScreenSpaceInVirtualCoordinates;
                _previousViewport = _diceAreaCameraComponent.Viewport;
                _previousProjectionMatrix = _diceAreaCameraComponent.ProjectionMatrix;
                _previousViewMatrix = _diceAreaCameraComponent.ViewMatrix;
                _previousViewportPositionOffset = _diceAreaCameraComponent.ViewportPositionOffset;

                // The box rectangle is held in virtual coordinates and is scaled before its
                // corners are used as screen positions for the camera.
                Rectangle diceAreaInViewportSpace = ResolutionHelper.GetScaledRectangle(_containingBoxComponent.ScreenSpaceInVirtualCoordinates);
                var physicsComponents = EntityManager.GetAllComponentsOfType<Components.PhysicsComponent>();
                // Walls are found by the string tag on their rigid bodies. FirstOrDefault gives
                // null for a missing tag, and each wall is dereferenced below, so all six tagged
                // bodies must exist.
                Components.PhysicsComponent floor = physicsComponents.FirstOrDefault(pc => string.Equals(pc.RigidBody.Tag as string, "floor"));
                Components.PhysicsComponent ceiling = physicsComponents.FirstOrDefault(pc => string.Equals(pc.RigidBody.Tag as string, "ceiling"));
                Components.PhysicsComponent front = physicsComponents.FirstOrDefault(pc => string.Equals(pc.RigidBody.Tag as string, "frontWall"));
                Components.PhysicsComponent left = physicsComponents.FirstOrDefault(pc => string.Equals(pc.RigidBody.Tag as string, "leftWall"));
                Components.PhysicsComponent right = physicsComponents.FirstOrDefault(pc => string.Equals(pc.RigidBody.Tag as string, "rightWall"));
                Components.PhysicsComponent back = physicsComponents.FirstOrDefault(pc => string.Equals(pc.RigidBody.Tag as string, "backWall"));

                _diceAreaCameraComponent.Viewport.Unproject(new Vector3(diceAreaInViewportSpace.Left, 0.5f, diceAreaInViewportSpace.Bottom), _diceAreaCameraComponent.ProjectionMatrix, _diceAreaCameraComponent.ViewMatrix, Matrix.Identity);
                _diceAreaCameraComponent.Viewport.Unproject(new Vector3(diceAreaInViewportSpace.Right, 0.5f, diceAreaInViewportSpace.Top), _diceAreaCameraComponent.ProjectionMatrix, _diceAreaCameraComponent.ViewMatrix, Matrix.Identity);

                _diceAreaCameraComponent.GetRayOrigin(diceAreaInViewportSpace.Left, diceAreaInViewportSpace.Bottom);
                // The plane has normal Down and distance 0.2, so it holds points where -y + 0.2 =
                // 0, that is y = 0.2. The bottom-left and top-right screen corners are hit-tested
                // against it, and .Value requires that both rays hit.
                Vector3 nearCornerOnFloor = _diceAreaCameraComponent.GetPositionOnPlane(new Vector2(diceAreaInViewportSpace.Left, diceAreaInViewportSpace.Bottom), new Plane(Vector3.Down, 0.2f)).Value;
                Vector3 farCornerOnFloor = _diceAreaCameraComponent.GetPositionOnPlane(new Vector2(diceAreaInViewportSpace.Right, diceAreaInViewportSpace.Top), new Plane(Vector3.Down, 0.2f)).Value;

                const float halfDieSize = 0.5f;
                // Only Z changes: the front wall goes half a die past the near corner and the back
                // wall half a die short of the far corner. For example, near Z 4 puts the front
                // wall at 4.5, and far Z -3 puts the back wall at -3.5.
                front.RigidBody.Position = new BEPUutilities.Vector3(front.RigidBody.Position.X, front.RigidBody.Position.Y, nearCornerOnFloor.Z + halfDieSize);
                back.RigidBody.Position = new BEPUutilities.Vector3(back.RigidBody.Position.X, back.RigidBody.Position.Y, farCornerOnFloor.Z - halfDieSize);

                // Bounds are read back from the current wall positions, so floor, ceiling, left
                // and right keep whatever positions they already had.
                _containingBoxComponent.Bottom = floor.RigidBody.Position.Y;
                _containingBoxComponent.Top = ceiling.RigidBody.Position.Y;
                _containingBoxComponent.Left = left.RigidBody.Position.X;
                _containingBoxComponent.Right = right.RigidBody.Position.X;
                _containingBoxComponent.Back = back.RigidBody.Position.Z;
                _containingBoxComponent.Front = front.RigidBody.Position.Z;
            }

            // This check runs every frame, even when the bounds did not change, and each die
            // entity needs a PhysicsComponent.
            foreach(var entity in EntityManager.GetAllEntitiesPossessingComponentOfType<Components.DieComponent>()) {
                var physicsComponent = EntityManager.GetComponentForEntity<Components.PhysicsComponent>(entity);
                physicsComponent.RigidBody.Position.ToXnaVector3(out Vector3 diePosition);
                // The die is not moved here. A teleport event to the box centre is published for a
                // subscriber to carry out.
                if(!_containingBoxComponent.IsInsideBox(ref diePosition)) {
                    var newPosition = _containingBoxComponent.Centre.ToXnaVector3();
                    TeleportEntityEventArgs teleportEntityEventArgs = new TeleportEntityEventArgs() { Entity = entity, TeleportTo = newPosition };
                    eventAggregator.GetEvent<TeleportEntityEvent>().Publish(teleportEntityEventArgs);
                }
            }
        }
    }
}
