namespace Galmeren.DiceRoller.Utils;

/// <summary>Gives the namespace that DiceRollerManager imports a type; nothing from it is used yet.</summary>
internal static class DiceRollerUtils
{
}
