using Galmeren.EntityComponentSystem;

namespace Galmeren.DiceRoller.DataModels;

/// <summary>
/// Contains the outcome of a single dice rolling
/// </summary>
public class DieResult
{
    public Entity Entity { get; set; }
    public string Id { get; set; }
    public string Score { get; set; }
    public bool IsInTray { get; set; }
}
