/*
 * Scores a Yahtzee as a fixed amount when all five dice show the same value, otherwise 0; joker
 * scoring uses the base default.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class YahtzeeScorecardEntry : ScorecardEntryBase
{
  private readonly int _yahtzeeScore;

  public YahtzeeScorecardEntry(string name, int yahtzeeScore, IJokerRules jokerRules)
    : base(name, true, jokerRules)
  {
    this._yahtzeeScore = yahtzeeScore;
  }

  protected override int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    int[] sortedDiceValues = ScoringUtilities.GetSortedDiceValues(dice);
    int firstDieValue = sortedDiceValues[0];
    int[] tallies = ScoringUtilities.GetTallies(dice);
    // Reading the tally of the first sorted value is enough, since all five match only when that
    // tally is 5: 6,6,6,6,6 gives tallies[6] of 5, while 6,6,6,6,1 gives tallies[1] of 1 and
    // scores 0.
    return sortedDiceValues.Length != 5 || tallies[firstDieValue] != 5 ? 0 : this._yahtzeeScore;
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
