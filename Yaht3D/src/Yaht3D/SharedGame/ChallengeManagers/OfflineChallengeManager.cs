/*
 * Runs a dice game locally and saves its progress through the offline persistence service. Each
 * player action checks the turn rules against GameData, changes it, then calls
 * SaveGameAndRaiseChallengeTurnTakenEvent. That method queues a save on the task consumer and
 * raises the turn-taken event. EndTurn writes the chosen entry to the current player's scorecard,
 * resets the dice and rolls, and hands the turn to the next player. CheckForWinner then runs: once
 * every scorecard is full, it queues deletion of the saved game and raises the finished event.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.ChallengeManagers
{
    public class OfflineChallengeManager : ChallengeManagerBase
    {
        /// <summary>
        /// Static, so every manager instance draws its dice values from the same Random.
        /// </summary>
        private static readonly Random _random = new Random();
        private readonly IOfflineGamePersistenceService _offlineGamePersistenceService;
        private readonly OfflineGameType _offlineGameType;
        /// <summary>
        /// Queues the persistence calls (saves and the final delete) so the game actions don't
        /// await them.
        /// </summary>
        private readonly TaskConsumer _taskConsumer = new TaskConsumer(true, 1000);

        public OfflineChallengeManager(IOfflineGamePersistenceService offlineGamePersistenceService, IScoringService scoringService,
            GameSpec gameSpec, ScorecardSpec scorecardSpec, GameData gameData, OfflineGameType offlineGameType)
        {
            _offlineGamePersistenceService = offlineGamePersistenceService;
            ScoringService = scoringService;
            GameData = gameData;
            GameSpec = gameSpec;
            ScorecardSpec = scorecardSpec;
            _offlineGameType = offlineGameType;
        }

        ~OfflineChallengeManager()
        {
            // Runs when the garbage collector finalizes the manager, at a time the game does not
            // control, and signals the consumer through Finished.
            _taskConsumer.Finished();
        }

        public override async Task Start()
        {
            await Task.CompletedTask;
            RaiseChallengeStartedEvent();
        }

        public override void RollDice()
        {
            // RollsUsed of 0, 1 or 2 allows a roll, so a turn has at most three rolls; a fourth
            // call does nothing and raises no event.
            if (GameData.RollsUsed < 3)
            {
                var dice = GameData.Dice;
                foreach (var dieDefinition in GameSpec.DiceDefinition)
                {
                    // Held dice keep their current value; only unheld dice get a new one.
                    if (!dice[dieDefinition.Name].IsHeld)
                    {
                        // Die values are stored as strings; a six-sided die gets a value from 1 to
                        // 6.
                        dice[dieDefinition.Name].Value = GetRandomInt(1, dieDefinition.NumOfSidesOnDice.ConvertToInt()).ToString();
                    }
                }

                GameData.RollsUsed++;
                GameData.LastTurnType = TurnTakenType.RollDice;
                // Need to check if still valid scorecard target
                if (!CanCurrentPlayerSelectScorecardEntry(GameData.ChosenScore))
                {
                    GameData.ChosenScore = "none";
                }

                SaveGameAndRaiseChallengeTurnTakenEvent();
            }
        }

        public override void HoldDie(string dieId)
        {
            // Holding is refused before the first roll of a turn, because the dice still show the
            // previous turn's values.
            if (GameData.RollsUsed > 0)
            {
                GameData.Dice[dieId].IsHeld = true;
                GameData.LastTurnType = TurnTakenType.HoldDice;
                SaveGameAndRaiseChallengeTurnTakenEvent();
            }
        }

        public override void UnholdDie(string dieId)
        {
            if (GameData.RollsUsed > 0)
            {
                var dice = GameData.Dice;
                dice[dieId].IsHeld = false;
                // Once the last held die is released, any chosen score is cleared too.
                if (!dice.Any(d => d.Value.IsHeld))
                {
                    GameData.ChosenScore = "none";
                }

                GameData.LastTurnType = TurnTakenType.UnholdDice;
                SaveGameAndRaiseChallengeTurnTakenEvent();
            }
        }

        public override void SelectScore(string scoreType)
        {
            if (CanCurrentPlayerSelectScorecardEntry(scoreType))
            {
                GameData.ChosenScore = scoreType;
                GameData.LastTurnType = TurnTakenType.SelectScore;
                SaveGameAndRaiseChallengeTurnTakenEvent();
            }
        }

       public override void EndTurn()
       {
            // If the chosen entry was already filled, nothing changes and no event is raised.
            if (ApplySelectedScoreToScorecard())
            {
                foreach (var die in GameData.Dice.Values)
                {
                    die.IsHeld = false;
                }

                GameData.ChosenScore = "none";
                GameData.RollsUsed = 0;
                // Wraps round the player list: with 3 players, index 2 becomes 3 and then 0. If
                // NextPlayer is not found, FindIndex gives -1, so the turn goes to the first
                // player.
                var index = GameData.Players.FindIndex(p => p.Id == GameData.NextPlayer);
                index++;
                if (index >= GameData.Players.Count)
                {
                    index = 0;
                }

                GameData.NextPlayer = GameData.Players[index].Id;
                GameData.LastTurnType = TurnTakenType.EndTurn;
                SaveGameAndRaiseChallengeTurnTakenEvent();
                // Runs after the turn is saved, so the turn-taken event is raised before any
                // finished event.
                CheckForWinner();
            }
        }

        private void CheckForWinner()
        {
            var hasFinished = true;
            foreach (var scorecard in GameData.ScorecardByPlayer.Values.ToArray())
            {
                foreach (var score in scorecard.Values)
                {
                    // -1 marks an unfilled entry. A single -1 anywhere on any player's card keeps
                    // hasFinished false.
                    hasFinished = hasFinished & score != -1;
                }
            }

            if (hasFinished)
            {
                // A finished offline game is deleted from storage instead of saved again.
                _taskConsumer.AddTask(async () => await _offlineGamePersistenceService.DeleteGame(_offlineGameType, GameData.ChallengeId));
                RaiseChallengeFinishedEvent();
            }
        }

        protected bool ApplySelectedScoreToScorecard()
        {
            var applied = false;
            var playerId = GameData.NextPlayer;
            var scorecard = GameData.ScorecardByPlayer[playerId];

            // Only an entry still at -1 can take a score; a filled entry makes the method return
            // false.
            if (scorecard[GameData.ChosenScore] == -1)
            {
                applied = true;
                // If all dice show the same value and the yahtzee box already scored above zero,
                // the bonus counter rises by one before the chosen entry is scored.
                if (scorecard.ContainsKey("yahtzeeBonus") && GameData.Dice.Values.All(v => v.Value == GameData.Dice.Values.First().Value) && scorecard["yahtzee"] > 0)
                {
                    scorecard["yahtzeeBonus"]++;
                }
                scorecard[GameData.ChosenScore] = ScoringService.CalculateScoreForEntry(GameData.ChosenScore, GameData.ScorecardByPlayer[playerId], GameData.Dice);
                if (scorecard.ContainsKey("upperBonus"))
                {
                    // The upper bonus is worked out again after every entry is applied, so it
                    // follows the current upper-section totals.
                    scorecard["upperBonus"] = ScoringService.CalculateScoreForEntry("upperBonus", GameData.ScorecardByPlayer[playerId], GameData.Dice);
                }
            }

            return applied;
        }

        protected void SaveGameAndRaiseChallengeTurnTakenEvent()
        {
            // The queued save is given clonedData instead of GameData, so the lambda does not read
            // GameData when it runs later.
            var clonedData = GameData.DeepClone();
            _taskConsumer.AddTask(async () => await _offlineGamePersistenceService.SaveGame(_offlineGameType, clonedData));
            RaiseChallengeTurnTakenEvent();
        }

        private int GetRandomInt(int min, int maxInclusive)
        {
            // Random.Next excludes its upper bound, hence the +1: GetRandomInt(1, 6) calls Next(1,
            // 7).
            return _random.Next(min, maxInclusive + 1);
        }

        private bool CanCurrentPlayerSelectScorecardEntry(string scoreType)
        {
            var dice = GameData.Dice;
            var scorecard = GameData.ScorecardByPlayer[GameData.NextPlayer];
            return ScoringService.CanSelectEntry(scoreType, scorecard, dice);
        }
    }
}
