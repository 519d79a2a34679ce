/*
 * Plays a whole offline game with two computer players and checks the result on the real screens.
 * The game is created and loaded through the game's services and the screen is pushed; the test
 * then listens on the screen's private event aggregator and updates the screen manager until
 * GameFinishedEvent carries the final scores. Those scores must come in player order and match the
 * scoring service's totals. No scorecard value may be -1, and the finished-game popup must be on
 * top. Both screens are then closed, and frames run until the game screen leaves the stack.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Prism.Events;
using Xunit;
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Screens.OfflineGame;
using Yaht3D.SharedGame.Screens.Popups;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.Tests
{
    // Two AI players play an offline game on the test run's Game1: OfflineGameScreen, opened as the create screen opens
    // it, joins the game systems and the dice roller, and the screen manager is updated frame by frame until the end.
    [Collection(nameof(GameFixture))]
    public class OfflineGameScreenTests(GameFixture fixture)
    {
        /// <summary>
        /// Difficulty goes in as the raw string that the player details carry.
        /// </summary>
        private static PlayerDetails Computer(string id, string difficulty) =>
            new PlayerDetails { Id = id, Name = $"AI ({difficulty})", PlayerType = "Computer", ComputerDifficulty = difficulty };

        [Fact]
        public void AiPlayersPlayAGameWithTheDiceRollerUntilItFinishes()
        {
            fixture.Invoke(() =>
            {
                var services = fixture.Game.Services;
                var gameSpec = GameSpecFactory.MakeGameSpecForNamedGame("yahtzee", NumOfSidesOnDice.Six,
                    new PlayersDefinition { Computer("1", "Easy"), Computer("2", "Hard") });
                // .Result blocks the game thread on each async call. CreateGame returns the id of
                // the saved game, which LoadOfflineChallenge loads back as a pass-and-play
                // challenge.
                var id = services.GetService<IOfflineGameFactory>().CreateGame(gameSpec).Result;
                var manager = services.GetService<IChallengeManagerFactory>().LoadOfflineChallenge(OfflineGameType.PassNPlay, id).Result;
                var screen = new OfflineGameScreen(manager);
                var navigation = services.GetService<INavigationService>();
                navigation.AddScreen(screen);

                // The screen's own event aggregator, on which its GameSystem publishes the end of the game.
                var events = (IEventAggregator)typeof(OfflineGameScreen).GetField("_gameEventAggregator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
                List<PlayerFinalScore> finalScores = null;
                events.GetEvent<GameFinishedEvent>().Subscribe(scores => finalScores = scores);

                var screenManager = fixture.Game.Components.OfType<ScreenManager>().Single();
                var time = new GameTime();
                // The loop ends once the event has set finalScores. The cap is 60 * 60 * 20 =
                // 72,000 frames, twenty minutes of game time at 60 frames per second.
                for (var frame = 0; finalScores == null; frame++)
                {
                    Assert.True(frame < 60 * 60 * 20, "the game does not end");
                    time = new GameTime(time.TotalGameTime + TimeSpan.FromSeconds(1 / 60.0), TimeSpan.FromSeconds(1 / 60.0));
                    screenManager.Update(time);
                }

                var popup = Assert.IsType<FinishedOfflineGamePopup>(screenManager.TopScreen());
                var scoring = new ScoringService(manager.ScorecardSpec);
                Assert.Equal(new[] { "1", "2" }, finalScores.Select(f => f.Id));
                // No scorecard value may be -1 once the game is over.
                Assert.All(manager.GameData.ScorecardByPlayer.Values, scorecard => Assert.DoesNotContain(-1, scorecard.Values));
                Assert.All(finalScores, f => Assert.Equal(scoring.GetTotalScore(manager.GameData.ScorecardByPlayer[f.Id]), f.Score));
                // At least one player must have scored above zero.
                Assert.True(finalScores.Max(f => f.Score) > 0);

                // The popup is exited first, then the game screen. Frames run until the game
                // screen is gone, at most 600 (ten seconds).
                navigation.ExitScreen(popup);
                navigation.ExitScreen(screen);
                for (var frame = 0; screenManager.GetScreens().Contains(screen); frame++)
                {
                    Assert.True(frame < 600);
                    time = new GameTime(time.TotalGameTime + TimeSpan.FromSeconds(1 / 60.0), TimeSpan.FromSeconds(1 / 60.0));
                    screenManager.Update(time);
                }
            });
        }
    }
}
