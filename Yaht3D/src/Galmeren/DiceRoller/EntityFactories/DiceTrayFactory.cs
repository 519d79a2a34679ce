/*
 * Creates the entities behind each dice tray described by a list of DiceTraySpecs. For each spec
 * it makes a tray entity holding a DiceTrayComponent, one slot entity per slot, and a separate
 * scene entity whose orthographic camera shares the tray's name as its scene identifier. The
 * tray's orientation follows the shape of its viewport. That orientation decides both how the
 * viewport is cut into slot hit rectangles and how the camera projection is sized and shifted.
 */
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Galmeren.DiceRoller.Initialisation;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Galmeren.DiceRoller.EntityFactories
{
    public static class DiceTrayFactory
    {
        /// <summary>
        /// Each spec is handled on its own, and an empty list creates nothing. The spec's Name is
        /// used both as the tray Id and as the scene identifier of that tray's camera.
        /// </summary>
        public static void CreateDiceTray(List<DiceTraySpec> diceTraySpecs, EntityManager entityManager)
        {
            foreach (DiceTraySpec diceTraySpec in diceTraySpecs)
            {
                Entity diceTrayEntity = entityManager.CreateEntity();
                Viewport viewport = new Viewport(diceTraySpec.ViewportSpec.ViewportX, diceTraySpec.ViewportSpec.ViewportY,
                                     diceTraySpec.ViewportSpec.ViewportWidth, diceTraySpec.ViewportSpec.ViewportHeight);

                DiceTrayComponent diceTrayComponent = new DiceTrayComponent();
                diceTrayComponent.Id = diceTraySpec.Name;
                // A square viewport counts as Vertical, since only a strictly wider viewport
                // counts as Horizontal.
                diceTrayComponent.Orientation = viewport.Width > viewport.Height ? DiceTrayOrientation.Horizontal : DiceTrayOrientation.Vertical;
                // The slot entities are stored on the tray in index order. The scene entity made
                // next is not stored on the tray at all; only the shared name links them.
                diceTrayComponent.Slots = InitializeSlots(diceTrayComponent.Orientation, diceTraySpec.NumOfSlots, diceTraySpec.SlotTransitioningScalingFactor, diceTraySpec.SlotScalingFactor, viewport, entityManager);

                InitializeScene(viewport, diceTraySpec.Name, diceTraySpec.NumOfSlots, diceTrayComponent.Orientation, entityManager);

                entityManager.AddComponentToEntity(diceTrayComponent, diceTrayEntity);
            }
        }

        /// <summary>
        /// Splits the viewport into numOfSlots equal strips along its long axis and creates one
        /// slot entity per strip, so the array index equals SlotIndex. With zero slots the loops
        /// never run and an empty array is returned.
        /// </summary>
        private static Entity[] InitializeSlots(DiceTrayOrientation orientation, int numOfSlots, float slotTransitioningScalingFactor, float slotScalingFactor, Viewport viewport, EntityManager entityManager)
        {
            Entity[] slotEntities = new Entity[numOfSlots];

            if (orientation == DiceTrayOrientation.Horizontal)
            {
                // For example, a width of 600 with 4 slots gives strips of 150 px, and slot 2
                // starts at viewport.X + 300. Offsets and widths are truncated to int, so when the
                // width does not divide evenly the rightmost pixels can fall outside every
                // rectangle.
                float diceTraySlotWidth = (float)viewport.Width / numOfSlots;

                for (int i = 0; i < numOfSlots; i++)
                {
                    Rectangle hitTestRect = new Rectangle(viewport.X + (int)(i * diceTraySlotWidth), viewport.Y,
                                                          (int)diceTraySlotWidth, viewport.Height);

                    slotEntities[i] = CreateSlotEntity(entityManager, i, hitTestRect, slotTransitioningScalingFactor, slotScalingFactor);
                }
            }
            else
            {
                // This is the vertical counterpart: a height of 400 with 4 slots gives strips of
                // 100 px stacked from viewport.Y downward, with the same truncation.
                float diceTraySlotHeight = (float)viewport.Height / numOfSlots;

                for (int i = 0; i < numOfSlots; i++)
                {
                    Rectangle hitTestRect = new Rectangle(viewport.X, viewport.Y + (int)(i * diceTraySlotHeight),
                                                          viewport.Width, (int)diceTraySlotHeight);

                    slotEntities[i] = CreateSlotEntity(entityManager, i, hitTestRect, slotTransitioningScalingFactor, slotScalingFactor);
                }
            }

            return slotEntities;
        }

        /// <summary>
        /// The mesh and transform components start empty. Only the hit rectangle, index and two
        /// scaling factors are filled in on the slot component; its user data is left unset here.
        /// </summary>
        private static Entity CreateSlotEntity(EntityManager entityManager, int slotIndex, Rectangle hitTestRect, float slotTransitioningScalingFactor, float slotScalingFactor)
        {
            Entity diceTraySlotEntity = entityManager.CreateEntity();

            MeshComponent meshComponent = new MeshComponent();
            TransformComponent transformComponent = new TransformComponent();

            SceneIdComponent sceneIdComponent = new SceneIdComponent
            {
                SceneIdentifier = SceneIdentifier.DiceArea
            };

            DiceTraySlotComponent diceTraySlotComponent = new DiceTraySlotComponent
            {
                HitTestRect = hitTestRect,
                SlotIndex = slotIndex,
                SlotTransitioningScalingFactor = slotTransitioningScalingFactor,
                SlotScalingFactor = slotScalingFactor,
            };

            entityManager.AddComponentToEntity(meshComponent, diceTraySlotEntity);
            entityManager.AddComponentToEntity(transformComponent, diceTraySlotEntity);
            entityManager.AddComponentToEntity(sceneIdComponent, diceTraySlotEntity);
            entityManager.AddComponentToEntity(diceTraySlotComponent, diceTraySlotEntity);

            return diceTraySlotEntity;
        }

        /// <summary>
        /// The returned scene entity is not used by the caller; it is reached later only through
        /// its components.
        /// </summary>
        private static Entity InitializeScene(Viewport viewport, string trayId, int numOfSlots, DiceTrayOrientation orientation, EntityManager entityManager)
        {
            Entity scene = entityManager.CreateEntity();

            SceneIdComponent sceneIdentifierComponent = new SceneIdComponent
            {
                SceneIdentifier = trayId
            };

            CameraComponent cameraComponent = CreateCamera(viewport, orientation, numOfSlots);

            entityManager.AddComponentToEntity(sceneIdentifierComponent, scene);
            entityManager.AddComponentToEntity(cameraComponent, scene);

            return scene;
        }

        /// <summary>
        /// Sizes an orthographic projection so that each slot spans one world unit along the tray's
        /// long axis. The short axis is sized to match the viewport's aspect ratio. The camera sits
        /// 4 units above the origin looking down. Vector3.Forward is used as its up direction, so
        /// the -Z world direction points up on screen, and the depth range is 0 to 10.
        /// </summary>
        private static CameraComponent CreateCamera(Viewport diceTrayViewport, DiceTrayOrientation orientation, int numOfSlots)
        {
            float width, height;
            Matrix projectionMatrix;

            if (orientation == DiceTrayOrientation.Horizontal)
            {
                width = numOfSlots;
                // For example, 5 slots in a 500x100 viewport give an aspect of 5, a width of 5 and
                // a height of 1.
                height = width / diceTrayViewport.AspectRatio;
                // The translation is applied before the orthographic mapping and shifts x by
                // -width/2. As a result, view-space x from 0 to width fills the viewport, and slot
                // i covers [i, i+1].
                projectionMatrix = Matrix.CreateTranslation(-width / 2.0f, 0, 0) * Matrix.CreateOrthographic(width, height, 0.0f, 10.0f);
            }
            else
            {
                height = numOfSlots;
                // For example, 4 slots in a 100x400 viewport give an aspect of 0.25, a height of 4
                // and a width of 1.
                width = diceTrayViewport.AspectRatio * numOfSlots;
                // Shifting y by +height/2 makes view-space y from 0 down to -height fill the
                // viewport from top to bottom.
                projectionMatrix = Matrix.CreateTranslation(0, height / 2.0f, 0) * Matrix.CreateOrthographic(width, height, 0.0f, 10.0f);
            }

            return new CameraComponent
            {
                Position = new Vector3(0, 4, 0),
                LookingAt = Vector3.Zero,
                Up = Vector3.Forward,
                ProjectionMatrix = projectionMatrix,
                Viewport = diceTrayViewport
            };
        }
    }
}
