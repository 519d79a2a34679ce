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
        string[] two = gameName.Split('-');
        return two[0];
    }

    public static GameRules GetGameRules(string gameName)
    {
        Enum.TryParse(GetBaseGameName(gameName), true, out GameRules gameRules);
        return gameRules;
    }

    public static NumOfSidesOnDice GetNumOfDice(string gameName)
    {
        NumOfSidesOnDice numOfDice = NumOfSidesOnDice.Six;
        string[] two = gameName.Split('-');
        if (two.Length > 1)
        {
            Enum.TryParse(two[1], true, out numOfDice);
        }
        return numOfDice;
    }
}
