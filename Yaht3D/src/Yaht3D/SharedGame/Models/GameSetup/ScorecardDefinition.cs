/*
 * Setup form of a scorecard, by entry name and parameters, in the same four parts as
 * ScorecardSpec: upper list, upper bonus, lower list and Yahtzee bonus.
 */
using System.Collections.Generic;

namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class ScorecardDefinition
    {
        public List<ScorecardEntryDefinition> UpperSection { get; set; }
        public ScorecardEntryDefinition UpperBonus { get; set; }
        public List<ScorecardEntryDefinition> LowerSection { get; set; }
        public ScorecardEntryDefinition YahtzeeBonus { get; set; }
    }
}
