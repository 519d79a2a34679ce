/*
 * Connects a match manager to the entity system. Request events from the event aggregator become
 * direct calls on the manager. The manager's start, finish and turn events are logged as turn
 * types, and start and finish are also published again. A single entity carries a
 * GameStateComponent that other systems read. Initialize must run before Update because it creates
 * that component and seeds the turn log, and each Update moves the logged turns into the component
 * and refreshes its game data and next player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using Prism.Events;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Components;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Systems
{
    public class GameSystem : ESystem
    {
        private readonly IChallengeManager _gameManager;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Turn types logged by manager events between frames, in arrival order; Update empties it
        /// into the component.
        /// </summary>
        private readonly List<TurnTakenType> _orderedTurnsTaken;
        /// <summary>
        /// Created in Initialize and read by other systems through its entity, so it stays null
        /// until Initialize runs.
        /// </summary>
        private GameStateComponent _gameStateComponent;

        public GameSystem(EntityManager entityManager, 
            IChallengeManager gameManager, 
            IEventAggregator eventAggregator) : base(entityManager)
        {
            _gameManager = gameManager;
            _eventAggregator = eventAggregator;
            _orderedTurnsTaken = new List<TurnTakenType>();
        }

        public override void Initialize()
        {
            var entity = EntityManager.CreateEntity();

            _gameStateComponent = new GameStateComponent()
            {
                GameData = _gameManager.GameData
            };

            EntityManager.AddComponentToEntity(_gameStateComponent, entity);

            _gameManager.ChallengeStarted += OnChallengeStarted;
            _gameManager.ChallengeFinished += OnChallengeFinished;
            _gameManager.ChallengeTurnTaken += OnTurnTaken;

            _eventAggregator.GetEvent<RollDiceRequestEvent>().Subscribe(OnDiceRollRequest);
            _eventAggregator.GetEvent<HoldDiceRequestEvent>().Subscribe(OnDiceHoldRequest);
            _eventAggregator.GetEvent<UnholdDiceRequestEvent>().Subscribe(OnDiceUnholdRequest);
            _eventAggregator.GetEvent<SelectScoreRequestEvent>().Subscribe(OnSelectScoreRequest);
            _eventAggregator.GetEvent<EndTurnRequestEvent>().Subscribe(OnEndTurnRequest);

            // Seeds the log so the first Update always takes a snapshot, even before any manager
            // event fires.
            _orderedTurnsTaken.Add(TurnTakenType.None);
        }

        /// <summary>
        /// Must detach exactly the handlers Initialize attached, or the manager and aggregator keep
        /// calling into this system.
        /// </summary>
        public override void UnInitialize()
        {
            _gameManager.ChallengeStarted -= OnChallengeStarted;
            _gameManager.ChallengeFinished -= OnChallengeFinished;
            _gameManager.ChallengeTurnTaken -= OnTurnTaken;

            _eventAggregator.GetEvent<RollDiceRequestEvent>().Unsubscribe(OnDiceRollRequest);
            _eventAggregator.GetEvent<HoldDiceRequestEvent>().Unsubscribe(OnDiceHoldRequest);
            _eventAggregator.GetEvent<UnholdDiceRequestEvent>().Unsubscribe(OnDiceUnholdRequest);
            _eventAggregator.GetEvent<SelectScoreRequestEvent>().Unsubscribe(OnSelectScoreRequest);
            _eventAggregator.GetEvent<EndTurnRequestEvent>().Unsubscribe(OnEndTurnRequest);
        }

        public override void Update(GameTime gameTime)
        {
            // Cleared every frame, so readers only see turns from the latest Update; on a frame
            // with no new events the list stays empty.
            _gameStateComponent.TurnsTakenSinceLastUpdate.Clear();
            // Refreshes only when turns were logged or no data is held yet: two turn events
            // between frames give a log of two entries, both copied across, and then the log is
            // emptied.
            if (_orderedTurnsTaken.Count > 0 || _gameStateComponent.GameData == null)
            {
                _gameStateComponent.TurnsTakenSinceLastUpdate.AddRange(_orderedTurnsTaken);
                _orderedTurnsTaken.Clear();
                _gameStateComponent.GameData = _gameManager.GameData.DeepClone();
                // Resolves the next player by Id; FirstOrDefault leaves it null when no player
                // matches.
                _gameStateComponent.NextPlayer = _gameStateComponent.GameData.Players.FirstOrDefault(p => p.Id == _gameStateComponent.GameData.NextPlayer);
            }
        }

        /// <summary>
        /// The int payload carries nothing and is ignored.
        /// </summary>
        private void OnDiceRollRequest(int dummy)
        {
            _gameManager.RollDice();
        }

        private void OnDiceHoldRequest(string dieId)
        {
            _gameManager.HoldDie(dieId);
        }

        private void OnDiceUnholdRequest(string dieId)
        {
            _gameManager.UnholdDie(dieId);
        }

        private void OnSelectScoreRequest(string scorecardEntry)
        {
            _gameManager.SelectScore(scorecardEntry);
        }

        private void OnEndTurnRequest(int dummy)
        {
            _gameManager.EndTurn();
        }

        private void OnChallengeStarted(object sender, EventArgs e)
        {
            // Read from the manager's data when the event fires, so the log order matches the
            // event order.
            _orderedTurnsTaken.Add(_gameManager.GameData.LastTurnType);
            _eventAggregator.GetEvent<GameStartedEvent>().Publish(0);
        }

        private void OnChallengeFinished(object sender, List<PlayerFinalScore> args)
        {
            _orderedTurnsTaken.Add(_gameManager.GameData.LastTurnType);
            // Passes the manager's final scores through unchanged.
            _eventAggregator.GetEvent<GameFinishedEvent>().Publish(args);
        }

        private void OnTurnTaken(object sender, EventArgs e)
        {
            _orderedTurnsTaken.Add(_gameManager.GameData.LastTurnType);
        }

        private void UpdateTurnHistory()
        {
            _orderedTurnsTaken.Add(_gameManager.GameData.LastTurnType);
        }
        
        private static T DeepClone<T>(T obj)
        {
            // Round-trips through JSON, so the result holds only what Newtonsoft serializes and
            // deserializes for T.
            var json = JsonConvert.SerializeObject(obj);

            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
