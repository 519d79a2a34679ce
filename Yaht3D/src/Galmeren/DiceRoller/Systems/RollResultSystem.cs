/*
 * Keeps one DieResult per die, holding the face currently scoring and whether the die is in a dice
 * tray. Initialize seeds the list from the dice that already exist, and die add/remove events keep
 * it in step. Each Update recomputes every result from the die's TransformComponent orientation
 * rather than from the physics body.
 */
using Galmeren.DiceRoller.DataModels;
using Galmeren.DiceRoller.Events;
using Galmeren.DiceRoller.Extensions;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Prism.Events;
using System.Collections.Generic;
using System.Linq;
using Galmeren.DiceRoller.Components;

namespace Galmeren.DiceRoller.Systems
{
    public class RollResultSystem : DiceRollerESystem
    {
        /// <summary>
        /// Used only in Initialize to subscribe to die add/remove events.
        /// </summary>
        private readonly IEventAggregator eventAggregator;
        public RollResultSystem(IEventAggregator eventAggregator, DiceRollerEntityManager entityManager) : base(entityManager)
        {
            this.eventAggregator = eventAggregator;
            Results = new List<DieResult>();
        }

        /// <summary>
        /// The list is mutated in place by events and by Update; adding or removing dice while
        /// another caller enumerates it changes the collection under that caller.
        /// </summary>
        public List<DieResult> Results { get; set; }

        public override void Initialize()
        {
            eventAggregator.GetEvent<DieAddedEvent>().Subscribe(OnDieAdded);
            eventAggregator.GetEvent<DieRemovedEvent>().Subscribe(OnDieRemoved);

            List<Entity> dieEntities = EntityManager.GetAllEntitiesPossessingComponentOfType<DieComponent>();
            foreach (Entity dieEntity in dieEntities)
            {
                DieComponent dieComponent = EntityManager.GetComponentForEntity<DieComponent>(dieEntity);
                Results.Add(new DieResult()
                {
                    Entity = dieEntity,                    
                    Id = dieComponent.Id,
                });
            }
        }

        public override void Update(GameTime gameTime)
        {
            foreach (var dieResult in Results)
            {
                var dieComponent = EntityManager.GetComponentForEntity<DieComponent>(dieResult.Entity);
                var transformComponent = EntityManager.GetComponentForEntity<TransformComponent>(dieResult.Entity);
                // The scoring face is found from a rotation matrix built from the transform
                // component's orientation, so the score follows whatever that component holds.
                dieResult.Score = dieComponent.GetScoringDieFace(Matrix.CreateFromQuaternion(transformComponent.Orientation)).Value;
                dieResult.IsInTray = EntityManager.IsEntityInAnyDiceTray(dieResult.Entity);
            }
        }

        /// <summary>
        /// Each event appends a new entry without checking for an existing one, so the same entity
        /// added twice gets two results.
        /// </summary>
        private void OnDieAdded(Entity dieEntity)
        {
            var dieComponent = EntityManager.GetComponentForEntity<DieComponent>(dieEntity);
            {
                Results.Add(new DieResult()
                {
                    Entity = dieEntity,
                    Id = dieComponent.Id,
                });
            }
        }

        private void OnDieRemoved(Entity dieEntity)
        {
            // Only the first matching entry is removed, and an unknown entity leaves the list
            // unchanged.
            var resultToRemove = Results.FirstOrDefault(x => Equals(x.Entity, dieEntity));
            if (resultToRemove != null)
            {
                Results.Remove(resultToRemove);
            }
        }
    }
}
