/*
 * Applies the forced-placement rule for a second five-of-a-kind. The rule holds only when all five
 * dice match and the scorecard's yahtzee box already scored above zero. The player must then use
 * the matching upper box if it is open, else an open lower box, else an open upper box.
 * ShouldApplyJokerScoreForEntry reuses CanSelectEntry, so an entry scores as a joker only where
 * that placement is allowed. Scorecard entries at -1 count as open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules
{
    public class YahtzeeJokerRules : IJokerRules
    {
        public bool CanSelectEntry(ScorecardSpec scorecardSpec, string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice)
        {
            var canSelect = true;
            var sortedDiceValueArray = ScoringUtilities.GetSortedDiceValues(dice);
            var firstDieValue = sortedDiceValueArray[0];
            var tally = ScoringUtilities.GetTallies(dice);
            // Five dice all matching the lowest value means five of a kind. With any other dice,
            // or with no yahtzee box scored above zero, every entry stays selectable.
            if (sortedDiceValueArray.Length == 5 && tally[firstDieValue] == 5 && scorecard.ContainsKey("yahtzee") && scorecard["yahtzee"] > 0)
            {
                var upperSectionBox = GetUpperSectionBoxForDieValue(firstDieValue);
                if (!string.IsNullOrEmpty(upperSectionBox) && !ScorecardEntryUsed(scorecard, upperSectionBox))
                {
                    // Example: five 4s with yahtzee at 50 and "fours" at -1 allow only "fours";
                    // every other entry returns false.
                    canSelect = scorecardEntry == upperSectionBox;
                }
                else if (AnyLowerSectionBoxesAvailable(scorecardSpec, scorecard))
                {
                    var valueIsInLowerSection = IsScorecardEntryInLowerSection(scorecardSpec, scorecardEntry);
                    var entryAvailable = !ScorecardEntryUsed(scorecard, scorecardEntry);
                    canSelect = valueIsInLowerSection && entryAvailable;
                }
                else
                {
                    // Last case: every lower box is filled, so only open upper-section entries are
                    // allowed.
                    var valueIsInUpperSection = IsScorecardEntryInUpperSection(scorecardSpec, scorecardEntry);
                    var entryAvailable = !ScorecardEntryUsed(scorecard, scorecardEntry);
                    canSelect =  valueIsInUpperSection && entryAvailable;
                }
            }

            return canSelect;
        }

        public bool ShouldApplyJokerScoreForEntry(ScorecardSpec scorecardSpec, string scorecardEntry, Scorecard scorecard, Dictionary<string, Die> dice)
        {
            var sortedDiceValueArray = ScoringUtilities.GetSortedDiceValues(dice);
            var firstDieValue = sortedDiceValueArray[0];
            var tally = ScoringUtilities.GetTallies(dice);
            // Same five-of-a-kind test as in CanSelectEntry; the name says bonus, but it only
            // checks the dice.
            var hasYahtzeeBonus = sortedDiceValueArray.Length == 5 && tally[firstDieValue] == 5;
            return !ScorecardEntryUsed(scorecard, scorecardEntry)
                && hasYahtzeeBonus
                && scorecard.ContainsKey("yahtzee") && scorecard["yahtzee"] > 0
                && CanSelectEntry(scorecardSpec, scorecardEntry, scorecard, dice);
        }

        private bool IsScorecardEntryInUpperSection(ScorecardSpec scorecardSpec, string scorecardEntry)
        {
            return scorecardSpec.UpperSection.Any(s => string.Equals(s.Name, scorecardEntry));
        }

        private bool IsScorecardEntryInLowerSection(ScorecardSpec scorecardSpec, string scorecardEntry)
        {
            return scorecardSpec.LowerSection.Any(s => string.Equals(s.Name, scorecardEntry));
        }

        private bool ScorecardEntryUsed(Scorecard scorecard, string scorecardEntry)
        {
            // -1 marks an unfilled box; any other value, including 0, counts as used.
            return scorecard[scorecardEntry] != -1;
        }

        private bool AnyLowerSectionBoxesAvailable(ScorecardSpec scorecardSpec, Scorecard scorecard)
        {
            return scorecardSpec.LowerSection.Any(scorecardEntrySpec => scorecard[scorecardEntrySpec.Name] == -1);
        }

        private string GetUpperSectionBoxForDieValue(int dieValue)
        {
            return MapIntToUpperSectionEntry(dieValue);
        }

        private string MapIntToUpperSectionEntry(int dieValue)
        {
            // Values outside 1 to 12 keep the empty string, and CanSelectEntry treats that as
            // having no upper box to force.
            var upperSectionBox = string.Empty;
            switch (dieValue)
            {
                case 1:
                    upperSectionBox = "ones";
                    break;
                case 2:
                    upperSectionBox = "twos";
                    break;
                case 3:
                    upperSectionBox = "threes";
                    break;
                case 4:
                    upperSectionBox = "fours";
                    break;
                case 5:
                    upperSectionBox = "fives";
                    break;
                case 6:
                    upperSectionBox = "sixes";
                    break;
                case 7:
                    upperSectionBox = "sevens";
                    break;
                case 8:
                    upperSectionBox = "eights";
                    break;
                case 9:
                    upperSectionBox = "nines";
                    break;
                case 10:
                    upperSectionBox = "tens";
                    break;
                case 11:
                    upperSectionBox = "elevens";
                    break;
                case 12:
                    upperSectionBox = "twelves";
                    break;
            }

            return upperSectionBox;
        }
    }
}
