/*
 * Builds each die's final transform every frame from its replay data. Each die's position and
 * scale are copied from the replay component, and its orientation is the replay orientation
 * multiplied by the outcome-correction quaternion. The world matrix is rotation then translation.
 * Scale stays separate and is applied in the render system.
 */
using Galmeren.DiceRoller.Components;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Systems;

public class DieTransformSystem : DiceRollerESystem
{
    public DieTransformSystem(DiceRollerEntityManager entityManager)
        : base(entityManager)
    {
    }

    public override void Initialize()
    {
    }

    public override void Update(GameTime gameTime)
    {
        foreach (var item in EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>())
        {
            var transformComponent = EntityManager.GetComponentForEntity<TransformComponent>(item);
            // Every entity with a DieComponent is expected to also have transform, replay and
            // outcome-correction components.
            var replayComponent = EntityManager.GetComponentForEntity<ReplayTransformComponent>(item);

            transformComponent.Position = replayComponent.Position;
            transformComponent.ScaleMatrix = replayComponent.ScaleMatrix;

            var fixOutcomeComponent = EntityManager.GetComponentForEntity<FixOutcomeComponent>(item);

            Quaternion.Multiply(ref replayComponent.Orientation, ref fixOutcomeComponent.OutcomeCorrection,
                out transformComponent.Orientation);

            Matrix.CreateFromQuaternion(ref transformComponent.Orientation, out var orientationMatrix);
            Matrix.CreateTranslation(ref transformComponent.Position, out var translationMatrix);
            // Rotation × translation rotates the die about its own origin first and then moves it
            // to Position.
            Matrix.Multiply(ref orientationMatrix, ref translationMatrix, out transformComponent.WorldTransform);
        }
    }
}
