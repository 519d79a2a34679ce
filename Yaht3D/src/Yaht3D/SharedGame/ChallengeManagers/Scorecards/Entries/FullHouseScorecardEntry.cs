/*
 * Scores a full house as a fixed amount given at construction, and under joker scoring awards that
 * amount whatever the dice show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class FullHouseScorecardEntry : ScorecardEntryBase
{
  private readonly int _fullHouseScore;

  public FullHouseScorecardEntry(string name, int fullHouseScore, IJokerRules jokerRules)
    : base(name, true, jokerRules)
  {
    this._fullHouseScore = fullHouseScore;
  }

  protected override int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    int[] sortedDiceValues = ScoringUtilities.GetSortedDiceValues(dice);
    int[] tallies = ScoringUtilities.GetTallies(dice);
    // Requires exactly five dice with one value tallied exactly three times and another exactly
    // twice: 2,2,2,6,6 scores, while 4,4,4,4,4 has a tally of 5, matches neither test and scores 0
    // unless the joker path applies.
    return sortedDiceValues.Length != 5 || !tallies.Any(x => x == 3) || !tallies.Any(x => x == 2) ? 0 : this._fullHouseScore;
  }

  protected override int CalculateJokerScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    return this._fullHouseScore;
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
