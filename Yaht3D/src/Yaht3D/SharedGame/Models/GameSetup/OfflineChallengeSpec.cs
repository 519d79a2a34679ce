/*
 * Defines one offline challenge: its number, scorecard and dice, and the scores tied to each of
 * its three stars.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class OfflineChallengeSpec
    {
        public int ChallengeNumber { get; set; }
        public ScorecardDefinition ScorecardDefinition { get; set; }
        public DiceDefinition DiceDefinition { get; set; }
        public int Star1Score { get; set; }
        public int Star2Score { get; set; }
        public int Star3Score { get; set; }
    }
}
