namespace Galmeren.DiceRoller.DataModels;

public static class SceneIdentifier
{
    /// <summary>
    /// Scene identifier for 3d dice rolling area.
    /// </summary>
    public static readonly string DiceArea = "DiceArea";
    /// <summary>
    /// Scene identifier for dice tray
    /// </summary>
    public static readonly string DiceTray = "DiceTray";
}
