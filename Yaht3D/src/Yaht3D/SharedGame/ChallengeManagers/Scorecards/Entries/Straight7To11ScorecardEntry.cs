/*
 * Scores a five-die straight that runs 7 to 11. The dice get the fixed score given to the
 * constructor when their sorted values are exactly five, consecutive, and end at 11; anything else
 * scores 0. GetScore reads back the value already stored under this entry's name.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries
{
    public class Straight7To11ScorecardEntry : ScorecardEntryBase
    {
        private readonly int _score;

        public Straight7To11ScorecardEntry(string name, int score, IJokerRules jokerRules) : base(name, true, jokerRules)
        {
            _score = score;
        }

        public override int GetScore(Scorecard scorecard)
        {
            return scorecard[Name];
        }

        protected override int OnCalculateScore(ScorecardSpec scorecardSpec, string selectedEntry, Dictionary<string, Die> dice, Scorecard scorecard)
        {
            var sortedDice = ScoringUtilities.GetSortedDiceValues(dice);
            var maxDieValue = sortedDice[sortedDice.Length - 1];
            // For 7,8,9,10,11 every check passes and the result is _score. For 8,9,10,11,12 the
            // top value is 12, so the result is 0.
            if (sortedDice.Length != 5 || !ScoringUtilities.CheckConsecutiveDice(sortedDice) || maxDieValue != 11)
            {
                return 0;
            }

            return _score;
        }
    }
}
