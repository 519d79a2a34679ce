/*
 * Scores three of a kind as ScoringUtilities.Sum of all dice when some value appears three or more
 * times, otherwise 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class ThreeOfAKindScorecardEntry : ScorecardEntryBase
{
  public ThreeOfAKindScorecardEntry(string name, IJokerRules jokerRules)
    : base(name, true, jokerRules)
  {
  }

  protected override int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    int[] tallies = ScoringUtilities.GetTallies(dice);
    int[] sortedDiceValues = ScoringUtilities.GetSortedDiceValues(dice);
    // At least three includes four and five of a kind: 5,5,5,5,2 qualifies, while 5,5,2,2,1 scores
    // 0.
    return !tallies.Any(x => x >= 3) ? 0 : ScoringUtilities.Sum(sortedDiceValues);
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
