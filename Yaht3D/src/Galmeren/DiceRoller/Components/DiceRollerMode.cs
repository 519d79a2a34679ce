/*
 * Selects how the dice roller runs: live rolling, or recording a roll and replaying it.
 */
namespace Galmeren.DiceRoller.Components
{
    public enum DiceRollerMode
    {
        Realtime = 0,
        RecordAndReplay = 1,
    }
}
