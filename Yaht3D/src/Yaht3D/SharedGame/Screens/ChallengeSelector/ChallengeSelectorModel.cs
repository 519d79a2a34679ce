/*
 * Holds one challenge's number, earned star count and locked state.
 */
namespace Yaht3D.SharedGame.Screens.ChallengeSelector;

public class ChallengeSelectorModel
{
    public int ChallengeNumber { get; set; }
    public int NumOfStars { get; set; }
    public bool IsLocked { get; set; }
}
