/*
 * Read-write switches for fast dice rolls and sound effects.
 */
namespace Galmeren.DiceRoller.Services
{
    public interface IDiceRollerSettingsService
    {
        bool IsFastDiceRollsOn { get; set; }

        bool IsSoundEffectsOn { get; set; }
    }
}
