namespace Galmeren.DiceRoller.DataModels;

/// <summary>
/// Represents a die in dice tray with the tray slot id where die is.
/// </summary>
public class DieInTray
{
    public string TrayId { get; set; }
    public DieResult DieResult { get; set; }
}
