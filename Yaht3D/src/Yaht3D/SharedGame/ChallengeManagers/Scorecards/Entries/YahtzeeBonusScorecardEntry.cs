/*
 * Keeps a count of bonus Yahtzees under its name and reports that count times a per-bonus amount;
 * built as not selectable.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class YahtzeeBonusScorecardEntry : ScorecardEntryBase
{
  private readonly int _yahtzeeBonusScore;

  public YahtzeeBonusScorecardEntry(string name, int yahtzeeBonusScore, IJokerRules jokerRules)
    : base(name, false, jokerRules)
  {
    this._yahtzeeBonusScore = yahtzeeBonusScore;
  }

  protected override int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    return this.GetScore(scorecard);
  }

  public override int GetScore(Scorecard scorecard)
  {
    // Unused (-1) counts as 0; a stored count of 2 with a bonus amount of 100 reports 200.
    return scorecard[this.Name] == -1 ? 0 : scorecard[this.Name] * this._yahtzeeBonusScore;
  }
}
