/*
 * A challenge's outcome: its score and the stars earned. It counts as a success whenever at least
 * one star was earned.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class OfflineChallengeResult
    {
        public int ChallengeNumber { get; set; }
        public int NumOfStars { get; set; }
        public int Score { get; set; }

        public bool DidSucceed => NumOfStars > 0;
    }
}
