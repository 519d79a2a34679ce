/*
 * Scores one upper-section line by passing all sorted dice values and this line's face number to
 * ScoringUtilities.Sum, with no pattern required; joker scoring uses the base default.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class UpperSectionScorecardEntry : ScorecardEntryBase
{
  /// <summary>
  /// The face number this line counts, handed to Sum.
  /// </summary>
  private readonly int _number;

  public UpperSectionScorecardEntry(string name, int number, IJokerRules jokerRules)
    : base(name, true, jokerRules)
  {
    this._number = number;
  }

  protected override int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    return ScoringUtilities.Sum(ScoringUtilities.GetSortedDiceValues(dice), this._number);
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
