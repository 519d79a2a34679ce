/*
 * Saved tray record with an id and slot states; the constructor creates the list and it is
 * get-only, so callers add to it.
 */
namespace Galmeren.DiceRoller.DataModels.SaveState;

public class DiceTraySavedState
{
    public string Id { get; set; }
    public List<DiceTraySlotSavedState> DiceTraySlotSavedStates { get; }

    public DiceTraySavedState()
    {
        DiceTraySlotSavedStates = new List<DiceTraySlotSavedState>();
    }
}
