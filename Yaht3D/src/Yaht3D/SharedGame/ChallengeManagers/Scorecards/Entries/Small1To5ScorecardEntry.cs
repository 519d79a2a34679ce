/*
 * Scores a five-die run that ends on five as a fixed amount given at construction; joker scoring
 * uses the same check.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class Small1To5ScorecardEntry : ScorecardEntryBase
{
  private readonly int _score;

  public Small1To5ScorecardEntry(string name, int score, IJokerRules jokerRules)
    : base(name, true, jokerRules)
  {
    this._score = score;
  }

  protected override int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    int[] sortedDiceValues = ScoringUtilities.GetSortedDiceValues(dice);
    int maxDieValue = sortedDiceValues[sortedDiceValues.Length - 1];
    // Mirror of the two-to-six entry with a top value of 5: 1,2,3,4,5 can score, while 2,3,4,5,6
    // fails the last-value test and scores 0.
    return sortedDiceValues.Length != 5 || !ScoringUtilities.CheckConsecutiveDice(sortedDiceValues) || maxDieValue != 5 ? 0 : this._score;
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
