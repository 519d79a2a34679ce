/*
 * Turns player input events into the game's request events. Tapping a loose die or a die in the
 * tray becomes a hold or unhold request, and tapping a scorecard entry becomes a score selection.
 * The roll and score buttons become roll and end-turn requests. It keeps no state and does nothing
 * per frame; all the work happens in the handlers subscribed in Initialize.
 */
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Prism.Events;
using Yaht3D.SharedGame.Events;

namespace Yaht3D.SharedGame.Systems
{
    public class HumanPlayerSystem: ESystem
    {
        private readonly IEventAggregator _eventAggregator;

        public HumanPlayerSystem(EntityManager entityManager, IEventAggregator eventAggregator)
            :base(entityManager)
        {
            _eventAggregator = eventAggregator;
        }

        public override void Initialize()
        {
            // These subscriptions are the only wiring, so without a call to Initialize no input
            // reaches the game.
            _eventAggregator.GetEvent<DieTappedEvent>().Subscribe(OnDieTapped);
            
            _eventAggregator.GetEvent<DieInTrayTappedEvent>().Subscribe(OnDieInTrayTapped);

            _eventAggregator.GetEvent<ScorecardEntryTappedEvent>().Subscribe(OnScorecardEntryTapped);

            _eventAggregator.GetEvent<RollButtonPressedEvent>().Subscribe(OnRollButtonPressed);

            _eventAggregator.GetEvent<ScoreButtonPressedEvent>().Subscribe(OnScoreButtonPressed);
        }

        public override void Update(GameTime gameTime)
        {
            
        }

        private void OnDieTapped(string dieId)
        {
            _eventAggregator.GetEvent<HoldDiceRequestEvent>().Publish(dieId);
        }

        private void OnDieInTrayTapped(string dieId)
        {
            _eventAggregator.GetEvent<UnholdDiceRequestEvent>().Publish(dieId);
            
        }

        private void OnScorecardEntryTapped(ScorecardEntryTappedEventArgs args)
        {
            _eventAggregator.GetEvent<SelectScoreRequestEvent>().Publish(args.ScorecardEntry);
        }

        /// <summary>
        /// The button payload is ignored and the request carries 0, the same value the AI system
        /// publishes.
        /// </summary>
        private void OnRollButtonPressed(int dummy)
        {
            _eventAggregator.GetEvent<RollDiceRequestEvent>().Publish(0);
        }

        private void OnScoreButtonPressed(int dummy)
        {
            _eventAggregator.GetEvent<EndTurnRequestEvent>().Publish(0);
        }

    }
}
