/*
 * Holds the full state of one game in progress: scorecards by player, dice, rolls used, chosen
 * score, next player, players and challenge id. DeepClone produces a copy whose scorecards, dice
 * and player list can change without touching the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Yaht3D.SharedGame.Models.InGame
{
    [Serializable]
    public class GameData
    {
        public Dictionary<string, Scorecard> ScorecardByPlayer { get; set; }
        public Dictionary<string, Die> Dice { get; set; }
        public int RollsUsed { get; set; }
        public string ChosenScore { get; set; }
        public string Game { get; set; }
        public TurnTakenType LastTurnType { get; set; }
        public string NextPlayer { get; set; }
        public List<PlayerDetails> Players { get; set; }
        public string ChallengeId { get; set; }
        public string State { get; set; }


        public GameData DeepClone()
		{
            // Strings, counts and the enum are copied directly. Only the three collections need
            // their own copies.
            var clone = (GameData)MemberwiseClone();
            // Each collection is rebuilt with cloned values. LINQ throws on a null source, so all
            // three must be set before cloning.
            clone.ScorecardByPlayer = ScorecardByPlayer.ToDictionary(pair => pair.Key, pair => pair.Value.DeepClone());
            clone.Dice = Dice.ToDictionary( pair => pair.Key, pair => pair.Value.DeepClone());
            clone.Players = Players.Select(p => p.DeepClone()).ToList();
            return clone;
        }
    }
}
