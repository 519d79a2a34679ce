/*
 * Runs offline games through the challenge manager alone, without screens or the dice roller, and
 * checks how they are saved. One test has three computer players, one of each difficulty, finish a
 * game; they choose holds and scores with the rules' AI service. It then checks the final scores
 * and that a deleted finished game is not saved back. The other test makes a few moves and checks
 * that the saved game loads back equal. Games are created and loaded through a persistence service
 * over real storage.
 */
using Galmeren.DiceRoller.DataModels;
using Newtonsoft.Json;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Helpers;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.AI;
using Xunit;

namespace Yaht3D.Tests
{
    // In the game's collection: OfflineGameScreenTests' finished game deletes every saved offline game.
    [Collection(nameof(GameFixture))]
    public class OfflineGameTests
    {
        /// <summary>
        /// The same service creates games and loads them back, so every manager loaded here comes
        /// from saved data.
        /// </summary>
        private readonly OfflineGamePersistenceService _persistence = new OfflineGamePersistenceService(new StorageService(new EncryptionService()));

        private async Task<IChallengeManager> NewGame(string game, NumOfSidesOnDice sides, PlayersDefinition players)
        {
            var gameSpec = GameSpecFactory.MakeGameSpecForNamedGame(game, sides, players);
            var id = await new OfflineGameFactory(_persistence).CreateGame(gameSpec);
            return await new ChallengeManagerFactory(null, _persistence).LoadOfflineChallenge(OfflineGameType.PassNPlay, id);
        }

        private static PlayerDetails Computer(string id, Difficulty difficulty) =>
            new PlayerDetails { Id = id, Name = $"AI {difficulty}", PlayerType = "Computer", ComputerDifficulty = difficulty.ToString() };

        [Theory]
        [InlineData("yahtzee", NumOfSidesOnDice.Six)]
        [InlineData("yacht", NumOfSidesOnDice.Six)]
        [InlineData("yacht", NumOfSidesOnDice.Eight)]
        public async Task AiPlayersPlayAGameToItsEndAndTheFinishedGameStaysDeleted(string game, NumOfSidesOnDice sides)
        {
            var manager = await NewGame(game, sides, new PlayersDefinition
            {
                Computer("1", Difficulty.Easy), Computer("2", Difficulty.Medium), Computer("3", Difficulty.Hard)
            });
            var scoring = new ScoringService(manager.ScorecardSpec);
            // The AI is chosen by the game's rules: Yacht gets YachtAiService, and every other
            // rule set gets YahtzeeAiService.
            IAiService ai = OfflineGameNameHelper.GetGameRules(manager.GameData.Game) == GameRules.Yacht
                ? new YachtAiService(scoring, manager.ScorecardSpec)
                : new YahtzeeAiService(scoring, manager.ScorecardSpec);
            List<PlayerFinalScore> finalScores = null;
            manager.ChallengeFinished += (_, scores) => finalScores = scores;

            // The turn of AiPlayerSystem, with the dice showing the manager's values and held dice in the tray, as
            // DiceRollSystem shows them.
            for (var turn = 0; finalScores == null; turn++)
            {
                Assert.True(turn < 100, "the game does not end");
                var data = manager.GameData;
                // Scorecard of the player whose turn it is, taken before the turn's first roll.
                var scorecard = data.ScorecardByPlayer[data.NextPlayer];
                manager.RollDice();
                for (var step = 0; ; step++)
                {
                    Assert.True(step < 20, "the AI player does not finish its turn");
                    // Dice as the AI sees them: a held die counts as in the tray.
                    var dieResults = data.Dice.Select(d => new DieResult { Id = d.Key, Score = d.Value.Value, IsInTray = d.Value.IsHeld }).ToList();
                    // Takes the first pair whose wanted hold state (Item2) differs from the die's
                    // current state, so each step changes at most one die.
                    var change = ai.GetDiceToHold(data, dieResults, scorecard, 1, data.RollsUsed).FirstOrDefault(h => h.Item1.IsInTray != h.Item2);
                    // Each step either holds or releases one die, or ends the turn's rolling once
                    // every die is held, or else rolls the dice again.
                    if (change != null)
                    {
                        if (change.Item2) manager.HoldDie(change.Item1.Id); else manager.UnholdDie(change.Item1.Id);
                    }
                    else if (data.Dice.Values.All(d => d.IsHeld)) break;
                    else manager.RollDice();
                }
                // The AI picks a score from the settled dice, and the manager must record it as
                // the chosen score before the turn ends.
                var score = ai.SelectScore(data, scorecard, 1);
                manager.SelectScore(score);
                Assert.Equal(score, data.ChosenScore);
                manager.EndTurn();
            }

            // All three players get a final score.
            Assert.Equal(3, finalScores.Count);
            Assert.All(manager.GameData.ScorecardByPlayer.Values, s => Assert.DoesNotContain(-1, s.Values));
            Assert.All(finalScores, f => Assert.Equal(scoring.GetTotalScore(manager.GameData.ScorecardByPlayer[f.Id]), f.Score));
            Assert.True(finalScores.Max(f => f.Score) > 0);

            // OfflineGameScreen deletes the finished game at once; the manager's last save must not bring it back.
            await _persistence.DeleteAllGames(OfflineGameType.PassNPlay);
            // The 1.5 s pause gives any background save still pending time to land before the load
            // is checked.
            await Task.Delay(1500);
            Assert.Null(await _persistence.LoadGame(OfflineGameType.PassNPlay, manager.GameData.ChallengeId));
        }

        [Fact]
        public async Task ASavedGameLoadsBackEqual()
        {
            var manager = await NewGame("yahtzee", NumOfSidesOnDice.Six, new PlayersDefinition
            {
                new PlayerDetails { Id = "1", Name = "ANNA" }, Computer("2", Difficulty.Hard)
            });
            manager.RollDice();
            // The first player scores choice. On the second player's turn the dice roll, d2 is
            // held and the dice roll again, leaving two rolls used.
            manager.SelectScore("choice");
            manager.EndTurn();
            manager.RollDice();
            manager.HoldDie("d2");
            manager.RollDice();

            // Each move is saved in the background, the latest one a second or more after the first. Only the saved
            // data is read while waiting: each manager keeps a thread-pool thread for its save queue.
            var expected = JsonConvert.SerializeObject(manager.GameData);
            for (var wait = 0; wait < 100 && JsonConvert.SerializeObject(await _persistence.LoadGame(OfflineGameType.PassNPlay, manager.GameData.ChallengeId)) != expected; wait++)
            {
                await Task.Delay(100);
            }
            // A new manager loaded from storage must match the one that played, in both its data
            // JSON and its spec JSON.
            var loaded = await new ChallengeManagerFactory(null, _persistence).LoadOfflineChallenge(OfflineGameType.PassNPlay, manager.GameData.ChallengeId);

            Assert.Equal(expected, JsonConvert.SerializeObject(loaded.GameData));
            Assert.Equal(JsonConvert.SerializeObject(manager.GameSpec), JsonConvert.SerializeObject(loaded.GameSpec));
            Assert.Equal(2, loaded.GameData.RollsUsed);
            Assert.True(loaded.GameData.Dice["d2"].IsHeld);
        }
    }
}
