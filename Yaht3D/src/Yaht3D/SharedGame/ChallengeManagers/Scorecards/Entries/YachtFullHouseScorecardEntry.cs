/*
 * Scores a three-and-two split of five dice as the sum of all dice rather than a fixed amount.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class YachtFullHouseScorecardEntry : ScorecardEntryBase
{
  public YachtFullHouseScorecardEntry(string name, IJokerRules jokerRules)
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
    int lowestValue = sortedDiceValues[0];
    int highestValue = sortedDiceValues[sortedDiceValues.Length - 1];
    // In sorted order the two values sit at the ends, so only the lowest and highest tallies are
    // checked, in either order: 2,2,2,6,6 and 2,2,6,6,6 both score, while 4,4,4,4,4 has one tally
    // of 5 and scores 0.
    return sortedDiceValues.Length != 5 || (tallies[lowestValue] != 3 || tallies[highestValue] != 2) && (tallies[lowestValue] != 2 || tallies[highestValue] != 3) ? 0 : ScoringUtilities.Sum(sortedDiceValues);
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
