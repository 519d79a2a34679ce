/*
 * Saved snapshot of the dice roller: its state, its roll flag and a saved state for each die.
 */
namespace Galmeren.DiceRoller.DataModels.SaveState;

public class DiceRollerSavedState
{
    public DiceRollerState State { get; set; }
    public bool RollDiceFlag { get; set; }
    public List<DieSavedState> DieSavedStates { get; set; }
}
