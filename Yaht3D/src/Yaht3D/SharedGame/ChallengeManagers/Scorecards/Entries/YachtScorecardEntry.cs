/*
 * Scores a yacht as a fixed amount when any die value is tallied exactly five times, otherwise 0;
 * unlike the Yahtzee entry it checks every tally instead of reading the first sorted value, and
 * joker scoring uses the base default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class YachtScorecardEntry : ScorecardEntryBase
{
  private readonly int _score;

  public YachtScorecardEntry(string name, int score, IJokerRules jokerRules)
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
    return !ScoringUtilities.GetTallies(dice).Any(x => x == 5) ? 0 : this._score;
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
