/*
 * Drives a computer player's turn one timed step at a time. It publishes the same roll, hold,
 * unhold, score-selection and end-turn request events that human input produces. Update runs a
 * step only on a Computer player's turn and only when the timer's Update returns true. Each step
 * restarts the timer with a short delay, so actions are spread across frames. The order is: roll,
 * change holds one die per step, pause once, then either score or roll again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmeren.DiceRoller;
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Prism.Events;
using Yaht3D.SharedGame.Components;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Systems
{
    public class AiPlayerSystem : ESystem
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IAiService _aiService;
        private readonly DiceRollerManager _diceRollerManager;
        private readonly GameTimer _timer;
        private readonly AiComponent _aiComponent;

        /// <summary>
        /// Set once every hold matches the plan, so one more timed step passes before scoring or
        /// rerolling; it is cleared whenever a roll is requested, so the pause happens again after
        /// each roll.
        /// </summary>
        private bool _hasWaitedAfterFinishedHoldingDice;
        private GameStateComponent _gameStateComponent;

        public AiPlayerSystem(IEventAggregator eventAggregator,
            IAiService aiService,
            DiceRollerManager diceRollerManager,
            EntityManager entityManager)
            : base(entityManager)
        {
            _eventAggregator = eventAggregator;
            _aiService = aiService;
            _diceRollerManager = diceRollerManager;
            _timer = new GameTimer();
            // A local instance, not taken from the entity manager; it only carries the latest hold
            // plan from the AI service.
            _aiComponent = new AiComponent();
        }

        public override void Initialize()
        {
            // Single throws unless exactly one GameStateComponent exists; Initialize must run
            // before Update, which reads this field.
            _gameStateComponent =
                EntityManager.GetAllComponentsOfType<GameStateComponent>().Single();
            _timer.StartTimer(.5f);
        }

        public override void Update(GameTime gameTime)
        {
            var currentPlayer = _gameStateComponent.NextPlayer;
            if (currentPlayer != null)
            {
                // An ordinal, case-sensitive match; the timer is advanced only on computer turns,
                // so during human turns it stays where it was.
                if (string.Equals(currentPlayer.PlayerType, "Computer"))
                {
                    if (_timer.Update((float)gameTime.ElapsedGameTime.TotalSeconds))
                    {
                        PerformAiPlayerTurn(_gameStateComponent, currentPlayer);
                    }
                }
            }
        }

        /// <summary>
        /// AI player rolls, holds dice and chooses a score for those dice.
        /// </summary>
        private void PerformAiPlayerTurn(GameStateComponent gameState, Models.InGame.PlayerDetails currentPlayer)
        {
            // While dice are still rolling the results are not settled, so check again shortly.
            if (_diceRollerManager.IsDiceRolling)
            {
                _timer.StartTimer(0.1f);
            }
            else
            {
                if (gameState.GameData.RollsUsed == 0)
                {
                    _hasWaitedAfterFinishedHoldingDice = false;
                    // need to roll first
                    _eventAggregator.GetEvent<RollDiceRequestEvent>().Publish(0);
                    _timer.StartTimer(0.2f);
                }
                else
                {
                    // see what dice we would like to hold now

                    _aiComponent.DieRefsToHold = _aiService.GetDiceToHold(gameState.GameData, _diceRollerManager.DieResults,
                        gameState.GameData.ScorecardByPlayer[currentPlayer.Id], 1,
                        gameState.GameData.RollsUsed);

                    // The plan is recomputed from the current results on every step, and at most
                    // one die is moved per step; for example, three dice needing changes take
                    // three steps.
                    bool doneHolding = ChooseDiceStep(_aiComponent.DieRefsToHold);
                    if (!doneHolding)
                    {
                        _timer.StartTimer(.2f);
                    }
                    else
                    {
                        if (!_hasWaitedAfterFinishedHoldingDice)
                        {
                            _hasWaitedAfterFinishedHoldingDice = true;
                            _timer.StartTimer(.2f);
                            
                        }
                        else
                        {
                            // If every die is in the tray, nothing is left to reroll and the turn
                            // moves on to scoring; otherwise the loose dice are rolled again.
                            if (_diceRollerManager.DieResults.All(x => x.IsInTray))
                            {
                                // we have finished holding - time to pick a score and end turn
                                var score = _aiService.SelectScore(gameState.GameData,
                                    gameState.GameData.ScorecardByPlayer[currentPlayer.Id], 1);

                                // Selecting a score and ending the turn are separate steps: the
                                // first pass requests the selection, and a later pass finds it
                                // recorded in ChosenScore and ends the turn.
                                if (gameState.GameData.ChosenScore == score)
                                {
                                    _eventAggregator.GetEvent<EndTurnRequestEvent>().Publish(0);
                                    _timer.StartTimer(0.5f);
                                }
                                else
                                {
                                    _eventAggregator.GetEvent<SelectScoreRequestEvent>().Publish(score);
                                    _timer.StartTimer(0.7f);
                                }
                            }
                            else
                            {
                                _hasWaitedAfterFinishedHoldingDice = false;
                                _eventAggregator.GetEvent<RollDiceRequestEvent>().Publish(0);
                                _timer.StartTimer(0.1f);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares each die's tray state with the wanted state and publishes one hold or unhold
        /// request for the first mismatch, returning false; it returns true when nothing differs,
        /// including for an empty list. For example, the entries (in tray, want held) and (not in
        /// tray, want held) publish Hold for the second die only.
        /// </summary>
        private bool ChooseDiceStep(List<Tuple<DieResult, bool>> diceToHold)
        {
            var doneHolding = true;
            foreach (var dieToHold in diceToHold)
            {
                if (dieToHold.Item1.IsInTray != dieToHold.Item2)
                {
                    // need this to change
                    if (dieToHold.Item2)
                    {
                        _eventAggregator.GetEvent<HoldDiceRequestEvent>().Publish(dieToHold.Item1.Id);
                    }
                    else
                    {
                        _eventAggregator.GetEvent<UnholdDiceRequestEvent>().Publish(dieToHold.Item1.Id);
                    }

                    doneHolding = false;
                    break;
                }
            }

            return doneHolding;
        }
    }
}
