/*
 * Top-level save record combining the dice roller snapshot with the dice tray snapshots.
 */
namespace Galmeren.DiceRoller.DataModels.SaveState;

public class DiceSystemSavedState
{
    public DiceRollerSavedState DiceRollerSavedState { get; set; }
    public List<DiceTraySavedState> DiceTraySavedStates { get; set; }
}
