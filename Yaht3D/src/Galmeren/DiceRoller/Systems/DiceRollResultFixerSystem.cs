using System;
using System.Collections.Generic;
using System.Linq;
using Galmeren.DiceRoller.Components;
using Galmeren.DiceRoller.DataModels;
using Galmeren.DiceRoller.Events;
using Galmeren.DiceRoller.Extensions;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Prism.Events;

namespace Galmeren.DiceRoller.Systems {
    public class DiceRollResultFixerSystem : DiceRollerESystem {
        private readonly IEventAggregator _eventAggregator;
        private Matrix _identity = Matrix.Identity;

        public DiceRollResultFixerSystem(IEventAggregator eventAggregator, DiceRollerEntityManager entityManager) : base(entityManager) {
            _eventAggregator = eventAggregator;
        }

        public override void Initialize() {
            _eventAggregator.GetEvent<DiceRollSimulationFinishedEvent>().Subscribe(OnDiceRollSimulationFinished);
            _eventAggregator.GetEvent<RollDiceEvent>().Subscribe(OnRollDice);
        }

        public override void Update(GameTime gameTime) {
            
        }

        private void OnDiceRollSimulationFinished(int obj) {
            foreach (Entity entity in EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>()) {
                FixOutcomeComponent fixOutcomeComponent = EntityManager.GetComponentForEntity<FixOutcomeComponent>(entity);
                fixOutcomeComponent.OutcomeCorrection = ApplyHackToGetSpecificResult(fixOutcomeComponent, entity);
            }
        }

        private void OnRollDice(List<Entity> obj) {
            foreach (Entity entity in EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>()) {
                FixOutcomeComponent fixOutcomeComponent = EntityManager.GetComponentForEntity<FixOutcomeComponent>(entity);
                fixOutcomeComponent.OutcomeCorrection = Quaternion.Identity;
            }
        }

        //The fixOutcomeComponent indicates what the die should land on regardless of bounciness.It is a bit of a hack
        //to force dice to land on a certain face. This method uses the last frame of the dice roll and calculates
        //the difference between that position and the required outcome and returns a quaternion to reflect that.
        private Quaternion ApplyHackToGetSpecificResult(FixOutcomeComponent fixOutcomeComponent, Entity dieEntity) {
            Quaternion quaternion = Quaternion.Identity;
            string fixedResult = fixOutcomeComponent.Outcome;
            DieComponent dieComponent = EntityManager.GetComponentForEntity<DieComponent>(dieEntity);

            DieFace dieFaceOfIntendedResult = dieComponent.DieFaces.FirstOrDefault(v => v.Value == fixedResult);

            if (dieFaceOfIntendedResult != null) {
                DieTransformUpdatedEventArgs dieTransformUpdatedEventArgs = EntityManager.GetAllComponentsOfType<DiceRollRecordingComponent>().First().GetLastFrame().DiceTransforms.FirstOrDefault(t => t.Entity == dieEntity);

                if (dieTransformUpdatedEventArgs != null) {
                    Quaternion actualOrientation = dieTransformUpdatedEventArgs.Orientation;
                    DieFace actualDieFace = dieComponent.GetScoringDieFace(Matrix.CreateFromQuaternion(actualOrientation));
                    quaternion = GetRotationFromOneDieValueToAnother(dieFaceOfIntendedResult, actualDieFace);
                } else {
                    quaternion = fixOutcomeComponent.OutcomeCorrection;
                }
            }

            return quaternion;
        }

        private Quaternion GetRotationFromOneDieValueToAnother(DieFace dieFace1, DieFace dieFace2) {
            dieFace1.GetCurrentNormal(ref _identity, out Vector3 normal1);
            dieFace2.GetCurrentNormal(ref _identity, out Vector3 normal2);
            float angle = (float)Math.Atan2(Vector3.Cross(normal1, normal2).Length(), Vector3.Dot(normal1, normal2));
            Vector3 axis = Vector3.Cross(normal1, normal2);
            if(axis == Vector3.Zero) {
                //Cross product is 0, meaning normals are parallel/antiparallel
                if(Vector3.Cross(normal1, Vector3.UnitY) != Vector3.Zero) {
                    //If normal1 is not parallel to the Y axis, take a vector perpendicular to both as the axis of rotation
                    axis = Vector3.Cross(normal1, Vector3.UnitY);
                } else {
                    //else normal1 is parallel to the Y axis, so use the X axis to find an axis of rotation perpendicular to both
                    axis = Vector3.Cross(normal1, Vector3.UnitX);
                }
            }
            //Normalise axis just to be safe.
            axis.Normalize();
            return Quaternion.CreateFromAxisAngle(axis, angle);
        }
    }
}
