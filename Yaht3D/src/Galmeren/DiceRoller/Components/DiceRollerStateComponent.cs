/*
 * Component holding the dice roller's state and mode, plus flags that request a roll or a ghost
 * roll and that mark the first roll.
 */
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.Components;

public class DiceRollerStateComponent: Component
{
    public DiceRollerState State { get; set; }
    public bool RollDiceFlag { get; set; }
    public bool RollGhostDiceFlag { get; set; }
    public bool IsFirstRollFlag { get; set; }
    public DiceRollerMode Mode { get; set; }
    public bool RollOutcomeIsSet { get; set; }
}
