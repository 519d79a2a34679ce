/*
 * Checks that offline high scores keep the best score for each pair of rules and dice count, and
 * that they survive a restart. Scores are added through one service; a second service over the
 * same storage then reads them back after Initialise. A pair never given a score reads as 0.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.LocalHighScore;
using Xunit;

namespace Yaht3D.Tests
{
    public class HighScoreTests
    {
        [Fact]
        public async Task TheBestScoreIsKeptPerRulesAndDiceAcrossRestarts()
        {
            var storage = new StorageService(new EncryptionService());
            var highScores = new OfflineHighScoreService(storage);
            await highScores.Initialise();

            // For Yahtzee with six-sided dice, the best of 120, 180 and 170 is 180, even though
            // the lower 170 arrives in a later call.
            highScores.AddHighScores(GameRules.Yahtzee, NumOfSidesOnDice.Six, new[] { 120, 180 });
            highScores.AddHighScores(GameRules.Yahtzee, NumOfSidesOnDice.Six, new[] { 170 });
            highScores.AddHighScores(GameRules.Yacht, NumOfSidesOnDice.Six, new[] { 150 });
            highScores.AddHighScores(GameRules.Yahtzee, NumOfSidesOnDice.Eight, new[] { 90 });

            var restarted = new OfflineHighScoreService(storage);
            await restarted.Initialise();
            Assert.Equal(180, restarted.GetHighScore(GameRules.Yahtzee, NumOfSidesOnDice.Six));
            Assert.Equal(150, restarted.GetHighScore(GameRules.Yacht, NumOfSidesOnDice.Six));
            Assert.Equal(90, restarted.GetHighScore(GameRules.Yahtzee, NumOfSidesOnDice.Eight));
            Assert.Equal(0, restarted.GetHighScore(GameRules.Yacht, NumOfSidesOnDice.Eight));
        }
    }
}
