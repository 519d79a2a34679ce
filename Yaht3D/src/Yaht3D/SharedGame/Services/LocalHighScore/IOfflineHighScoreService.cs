/*
 * High scores kept per game rules and number of dice sides; Initialise is asynchronous, while
 * lookup and adding are synchronous.
 */
using System.Threading.Tasks;
using Yaht3D.SharedGame.Models.GameSetup;

namespace Yaht3D.SharedGame.Services.LocalHighScore;

public interface IOfflineHighScoreService
{
    Task Initialise();
    int GetHighScore(GameRules gameRules, NumOfSidesOnDice numOfSidesOnDice);
    /// <summary>
    /// Several scores are added in one call, passed as an array.
    /// </summary>
    void AddHighScores(GameRules gameRules, NumOfSidesOnDice numOfSidesOnDice, int[] scores);
}
