/*
 * Plays back a recorded dice roll, one frame per Update. It takes the next frame from the
 * recording component and copies each recorded die transform into that die's replay transform
 * component. It then republishes the recorded die-to-die and die-to-floor collisions as events, so
 * subscribers react as they did while the roll was recorded.
 */
using Galmeren.DiceRoller.Events;
using Galmeren.DiceRoller.Systems;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Prism.Events;

namespace Galmeren.DiceRoller.Systems {
    public class DiceRollReplaySystem : DiceRollerESystem {
        private readonly IEventAggregator _eventAggregator;
        private Components.DiceRollRecordingComponent _diceRollRecordingComponent;

        public DiceRollReplaySystem(IEventAggregator eventAggregator, DiceRollerEntityManager entityManager) : base(entityManager) {
            _eventAggregator = eventAggregator;
        }

        public override void Initialize() {
            // Uses the first recording component found; indexing throws if there is none.
            _diceRollRecordingComponent = EntityManager.GetAllComponentsOfType<Components.DiceRollRecordingComponent>()[0];
        }

        public override void Update(GameTime gameTime) {
            var frameOfData = _diceRollRecordingComponent.NextFrame();

            // A null frame means there is nothing to play, and the whole update is skipped.
            if (frameOfData != null) {
                foreach (var dieTransformUpdatedEventArgs in frameOfData.DiceTransforms) {
                    var replayTransformComponent = EntityManager.GetComponentForEntity<Components.ReplayTransformComponent>(dieTransformUpdatedEventArgs.Entity);
                    // A recorded entity without a replay transform component is skipped instead of
                    // failing.
                    if (replayTransformComponent != null) {
                        replayTransformComponent.WorldTransform = dieTransformUpdatedEventArgs.WorldTransform;
                        replayTransformComponent.Orientation = dieTransformUpdatedEventArgs.Orientation;
                        replayTransformComponent.Position = dieTransformUpdatedEventArgs.Position;
                    }
                }

                // Collision events are published after all transforms are written, so handlers see
                // the frame's positions.
                foreach (DieCollidedWithDieEventArgs dieCollidedWithDieEventArgs in frameOfData.DieCollisions) {
                    _eventAggregator.GetEvent<DieCollidedWithDieEvent>().Publish(dieCollidedWithDieEventArgs);
                }

                foreach (DieCollidedWithFloorEventArgs dieCollidedWithFloorEventArgs in frameOfData.FloorCollisions) {
                    _eventAggregator.GetEvent<DieCollidedWithFloorEvent>().Publish(dieCollidedWithFloorEventArgs);
                }
            }
        }
    }
}
