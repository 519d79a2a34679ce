/*
 * Base for every scorecard line: an entry keeps its value in the scorecard under its name, with -1
 * meaning unused. CalculateScore first asks the joker rules whether an unused entry may be chosen,
 * then routes to the subclass's normal or joker scoring. CanSelectEntry combines the selectable
 * flag, the unused check and the joker rules.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

public abstract class ScorecardEntryBase : IScorecardEntry
{
  protected readonly IJokerRules _jokerRules;
  private readonly bool _isSelectable;

  protected ScorecardEntryBase(string name, bool isSelectable, IJokerRules jokerRules)
  {
    this.Name = name;
    this._isSelectable = isSelectable;
    this._jokerRules = jokerRules;
  }

  public string Name { get; }

  public int CalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    // Returning -1 marks the entry as unusable for these dice; an entry that is already filled
    // skips this check and is still scored from the current dice.
    if (scorecard[this.Name] == -1 && !this._jokerRules.CanSelectEntry(scorecardSpec, this.Name, scorecard, dice))
      return -1;
    return this._jokerRules.ShouldApplyJokerScoreForEntry(scorecardSpec, this.Name, scorecard, dice) ? this.CalculateJokerScore(scorecardSpec, selectedEntry, dice, scorecard) : this.OnCalculateScore(scorecardSpec, selectedEntry, dice, scorecard);
  }

  protected abstract int OnCalculateScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard);

  protected virtual int CalculateJokerScore(
    ScorecardSpec scorecardSpec,
    string selectedEntry,
    Dictionary<string, Die> dice,
    Scorecard scorecard)
  {
    // Default joker scoring is the normal scoring; fixed-value entries such as the straights and
    // the full house override it.
    return this.OnCalculateScore(scorecardSpec, selectedEntry, dice, scorecard);
  }

  public abstract int GetScore(Scorecard scorecard);

  public bool CanSelectEntry(ScorecardSpec scorecardSpec, Scorecard scorecard, Dictionary<string, Die> dice)
  {
    return this._isSelectable && scorecard[this.Name] == -1 && this._jokerRules.CanSelectEntry(scorecardSpec, this.Name, scorecard, dice);
  }

  public bool IsScorecardEntryAlreadyUsed(Scorecard scorecard) => scorecard[this.Name] != -1;
}
