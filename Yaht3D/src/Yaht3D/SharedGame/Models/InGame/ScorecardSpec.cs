/*
 * Runtime form of a scorecard: upper and lower entry lists plus separate upper-bonus and
 * Yahtzee-bonus entries, mirroring ScorecardDefinition.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;

namespace Yaht3D.SharedGame.Models.InGame
{
    public class ScorecardSpec
    {
        public List<IScorecardEntry> UpperSection { get; set; }
        public IScorecardEntry UpperBonus { get; set; }
        public List<IScorecardEntry> LowerSection { get; set; }
        public IScorecardEntry YahtzeeBonus { get; set; }
    }
}
