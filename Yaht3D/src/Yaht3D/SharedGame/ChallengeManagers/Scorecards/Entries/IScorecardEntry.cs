/*
 * One scorecard category. It computes a score from dice keyed by string id, reads the stored
 * score, and reports whether the entry can be chosen or is already used.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries
{
    public interface IScorecardEntry
    {
        string Name { get; }

        int CalculateScore(ScorecardSpec scorecardSpec, string selectedEntry, Dictionary<string, Die> dice, Scorecard scorecard);
        int GetScore(Scorecard scorecard);
        bool CanSelectEntry(ScorecardSpec scorecardSpec, Scorecard scorecard, Dictionary<string, Die> dice);
        bool IsScorecardEntryAlreadyUsed(Scorecard scorecard);
    }
}
