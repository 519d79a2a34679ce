/*
 * Joker rules that never restrict anything: any entry may be selected whatever the dice show, and
 * joker scoring is never applied to any entry.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules
{
    public class NoJokerRules : IJokerRules
    {
        public bool CanSelectEntry(ScorecardSpec scorecardSpec, string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice)
        {
            return true;
        }

        public bool ShouldApplyJokerScoreForEntry(ScorecardSpec scorecardSpec, string scorecardEntry, Scorecard scorecard,
            Dictionary<string, Die> dice)
        {
            return false;
        }
    }
}
