/*
 * Decides whether an entry may be chosen under joker rules and whether the joker score applies,
 * given the spec, scorecard and dice.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules
{
    public interface IJokerRules
    {
        bool CanSelectEntry(ScorecardSpec scorecardSpec, string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice);
        bool ShouldApplyJokerScoreForEntry(ScorecardSpec scorecardSpec, string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice);
    }
}
