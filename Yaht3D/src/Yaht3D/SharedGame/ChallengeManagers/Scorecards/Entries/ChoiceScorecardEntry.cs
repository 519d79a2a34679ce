/*
 * Scores the choice entry as ScoringUtilities.Sum over all sorted dice values with no pattern
 * required, so every roll scores; joker scoring uses the base default.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class ChoiceScorecardEntry : ScorecardEntryBase
{
  public ChoiceScorecardEntry(string name, IJokerRules jokerRules)
    : base(name, true, jokerRules)
  {
  }

  protected override int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    return ScoringUtilities.Sum(ScoringUtilities.GetSortedDiceValues(dice));
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
