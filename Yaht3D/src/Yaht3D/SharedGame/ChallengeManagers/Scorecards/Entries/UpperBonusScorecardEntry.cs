/*
 * Awards a fixed bonus once the filled upper-section entries reach a threshold; the entry is built
 * as not selectable, so a player cannot pick it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public class UpperBonusScorecardEntry : ScorecardEntryBase
{
  private readonly int _bonusScore;
  private readonly int _bonusThreshold;

  public UpperBonusScorecardEntry(string name, int bonusScore, int bonusThreshold, IJokerRules jokerRules)
    : base(name, false, jokerRules)
  {
    this._bonusScore = bonusScore;
    this._bonusThreshold = bonusThreshold;
  }

  protected override int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    // Unused entries (-1) are filtered out before summing; with a threshold of 63, filled upper
    // entries totalling 60 give 0 and entries totalling 63 give the bonus.
    return scorecardSpec.UpperSection.Where(s => s.GetScore(scorecard) != -1).Sum(s => s.GetScore(scorecard)) < this._bonusThreshold ? 0 : this._bonusScore;
  }

  public override int GetScore(Scorecard scorecard) => scorecard[this.Name];
}
