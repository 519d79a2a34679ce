/*
 * Encodes an offline game name as a base name and the dice-sides enum name joined by a hyphen,
 * such as "yahtzee-Eight", and parses it back. Unknown rules give the GameRules default value. A
 * missing sides part gives Six, but an unparsable one gives the enum's default, because TryParse
 * overwrites its output on failure.
 */
using Yaht3D.SharedGame.Models.GameSetup;

namespace Yaht3D.SharedGame.Helpers;	

public static class OfflineGameNameHelper
{

    public const string YahtzeeGameName = "yahtzee";
    public const string YachtGameName = "yacht";

    public static string MakeGameName(string baseGameName, NumOfSidesOnDice numOfSidesOnDice)
    {
        return baseGameName + "-" + numOfSidesOnDice.ToString();
    }

    public static string GetBaseGameName(string gameName)
    {
        string[] nameParts = gameName.Split('-');
        return nameParts[0];
    }

    public static GameRules GetGameRules(string gameName)
    {
        Enum.TryParse(GetBaseGameName(gameName), true, out GameRules gameRules);
        return gameRules;
    }

    public static NumOfSidesOnDice GetNumOfSidesOnDice(string gameName)
    {
        NumOfSidesOnDice numOfSidesOnDice = NumOfSidesOnDice.Six;
        string[] nameParts = gameName.Split('-');
        if (nameParts.Length > 1)
        {
            Enum.TryParse(nameParts[1], true, out numOfSidesOnDice);
        }
        return numOfSidesOnDice;
    }
}
