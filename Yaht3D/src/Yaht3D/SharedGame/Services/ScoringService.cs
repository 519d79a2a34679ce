/*
 * Answers scoring questions for one scorecard layout by finding the entry object with the matching
 * name and delegating to it, and sums the entries for the total. Lookups search the upper section,
 * then the lower section, then the upper bonus and the Yahtzee bonus, so if a name is duplicated,
 * the first match in that order wins.
 */
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Services
{
    public class ScoringService : IScoringService
    {
        private readonly ScorecardSpec _scorecardSpec;

        public ScoringService(ScorecardSpec scorecardSpec)
        {
            _scorecardSpec = scorecardSpec;

            // ScorecardEntries lists names in the same order that lookups use: upper, lower, then
            // whichever bonuses exist; for example, 6 upper entries, 7 lower entries and both
            // bonuses give 15 names.
            var upperEntryNames = _scorecardSpec.UpperSection.Select(s => s.Name).ToList();
            var lowerEntryNames = _scorecardSpec.LowerSection.Select(s => s.Name).ToList();
            var entryNames = new List<string>();
            entryNames.AddRange(upperEntryNames);
            entryNames.AddRange(lowerEntryNames);
            if (_scorecardSpec.UpperBonus != null) entryNames.Add(_scorecardSpec.UpperBonus.Name);
            if (_scorecardSpec.YahtzeeBonus != null) entryNames.Add(_scorecardSpec.YahtzeeBonus.Name);
            ScorecardEntries = entryNames.ToArray();
        }

        public string[] ScorecardEntries { get; }

        public int CalculateScoreForEntry(string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice = null, string selectedEntry = null)
        {
            // For an unknown name GetIScorecardEntry returns null and this throws
            // NullReferenceException, as do GetScoreForEntry and IsScorecardEntryAlreadyUsed;
            // CanSelectEntry instead returns false.
            return GetIScorecardEntry(scorecardEntry).CalculateScore(_scorecardSpec, scorecardEntry, dice, scorecard);
        }

        public int GetScoreForEntry(string scorecardEntry, Scorecard scorecard)
        {
            return GetIScorecardEntry(scorecardEntry).GetScore(scorecard);
        }

        public bool CanSelectEntry(string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice)
        {
            return GetIScorecardEntry(scorecardEntry)?.CanSelectEntry(_scorecardSpec, scorecard, dice) ?? false;
        }

        public int GetTotalScore(Scorecard scorecard)
        {
            // Any entry scoring -1 counts as 0; for example, an upper section of 63, an upper
            // bonus of -1, a lower section of 150 and no Yahtzee bonus give 63 + 0 + 150 + 0 =
            // 213.
            return GetTotalScore(scorecard, _scorecardSpec.UpperSection) + GetScoreForTotal(scorecard, _scorecardSpec.UpperBonus) + GetTotalScore(scorecard, _scorecardSpec.LowerSection) + GetScoreForTotal(scorecard, _scorecardSpec.YahtzeeBonus);
        }

        public bool IsScorecardEntryAlreadyUsed(string scorecardEntry, Scorecard scorecard)
        {
            return GetIScorecardEntry(scorecardEntry).IsScorecardEntryAlreadyUsed(scorecard);
        }

        private IScorecardEntry GetIScorecardEntry(string scorecardEntry)
        {
            // string.Equals here is ordinal and case-sensitive, and the chain yields null when
            // nothing matches.
            return _scorecardSpec.UpperSection.FirstOrDefault(s => string.Equals(s.Name, scorecardEntry)) ??
                _scorecardSpec.LowerSection.FirstOrDefault(s => string.Equals(s.Name, scorecardEntry)) ??
                (_scorecardSpec?.UpperBonus != null && string.Equals(_scorecardSpec.UpperBonus.Name, scorecardEntry) ? _scorecardSpec.UpperBonus : null) ??
                (_scorecardSpec?.YahtzeeBonus != null && string.Equals(_scorecardSpec.YahtzeeBonus.Name, scorecardEntry) ? _scorecardSpec.YahtzeeBonus : null);
        }

        private int GetTotalScore(Scorecard scorecard, List<IScorecardEntry> scorecardEntries)
        {
            return scorecardEntries.Sum(s => GetScoreForTotal(scorecard, s));
        }

        private int GetScoreForTotal(Scorecard scorecard, IScorecardEntry scorecardEntry)
        {
            //for totals we don't want to include bonuses if they don't qualify. i.e. a score of 0 for the bonus rather than -1
            var score = scorecardEntry?.GetScore(scorecard) ?? 0;
            return score == -1 ? 0 : score;
        }
    }
}
