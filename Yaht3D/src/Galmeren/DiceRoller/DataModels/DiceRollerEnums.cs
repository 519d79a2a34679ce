/*
 * Holds the dice roller's state enums: roller phase, tray layout, slot actions, tray transitions
 * and which die face scores.
 */
namespace Galmeren.DiceRoller.DataModels
{
    public enum DiceRollerState
    {
        ReadyToRoll = 0,
        Rolling = 1,
        ClearingTray = 2,
        /// <summary>
        /// Shares value 0 with ReadyToRoll, so the two names compare equal and can't be told apart
        /// at runtime.
        /// </summary>
        BeforeFirstRoll = ReadyToRoll,
    }

    public enum DiceTrayOrientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum DiceTraySlotAction
    {
        SendToTray = 0,
        RemoveFromTray = 1,
    }

    public enum DiceTrayTransitionState
    {
        OnTable = 0,
        TransitioningToTray = 1,
        TransitionToTrayComplete = 2,
        InTray = 3,
        TransitioningFromTray = 4,
        TransitionFromTrayComplete = 5,
    }

    public enum ScoringFace
    {
        Upwards = 0,
        Downwards = 1,
    }
}
