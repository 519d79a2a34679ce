/*
 * Converts the dice-sides enum to its number of sides, from Six as 6 to Twelve as 12; any other
 * value, such as an undefined cast, throws ArgumentOutOfRangeException.
 */
using Yaht3D.SharedGame.Models.GameSetup;

namespace Yaht3D.SharedGame.Extensions;

public static class NumOfSidesOnDiceExtensions
{
    public static int ConvertToInt(this NumOfSidesOnDice numOfSidesOnDice)
    {
        return numOfSidesOnDice switch
        {
            NumOfSidesOnDice.Six => 6,
            NumOfSidesOnDice.Eight => 8,
            NumOfSidesOnDice.Ten => 10,
            NumOfSidesOnDice.Twelve => 12,
            _ => throw new ArgumentOutOfRangeException(nameof(numOfSidesOnDice), numOfSidesOnDice, null)
        };
    }
}
