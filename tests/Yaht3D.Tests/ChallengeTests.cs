/*
 * Tests the offline challenge mode through its services over local storage: stage locking by stars
 * and earlier results, the shipped stage specs, and a full play of stage one. The services are
 * built by hand around one StorageService. Results saved through OfflineChallengeResultsService
 * are what OfflineChallengeStatusService reads to decide lock state and lock messages. Games made
 * by OfflineChallengeFactory are loaded back through ChallengeManagerFactory, then played or
 * checked, and deleted afterwards.
 */
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.OfflineChallengeMode;
using Yaht3D.SharedGame.Services;
using Xunit;

namespace Yaht3D.Tests
{
    public class ChallengeTests
    {
        /// <summary>
        /// One StorageService, with its EncryptionService, serves every service built in these
        /// tests, so what one service writes the others read.
        /// </summary>
        private static readonly StorageService Storage = new StorageService(new EncryptionService());

        [Fact]
        public async Task AStageUnlocksWithEnoughStarsAndAPassedPreviousStage()
        {
            var results = new OfflineChallengeResultsService(Storage);
            var status = new OfflineChallengeStatusService(new OfflineChallengeSpecService(Storage), results);
            // Gives the lock flags of the first four stages, read again from the stored results on
            // each call.
            async Task<bool[]> Locked() => (await status.GetStateOfChallenges()).Take(4).Select(c => c.IsLocked).ToArray();

            // Before any result is saved here, only stage 1 is expected to be open.
            Assert.Equal(new[] { false, true, true, true }, await Locked());
            Assert.Equal("YOU MUST COMPLETE THE PREVIOUS CHALLENGE.", await status.ReasonChallengeLocked(2));

            // Stages 1 and 2 with one star each give 2 stars in all.
            await results.SaveOfflineChallengeResult(new OfflineChallengeResult { ChallengeNumber = 1, NumOfStars = 1, Score = 10 });
            await results.SaveOfflineChallengeResult(new OfflineChallengeResult { ChallengeNumber = 2, NumOfStars = 1, Score = 20 });
            // Stage 3 needs 3 stars in all.
            Assert.Equal(new[] { false, false, true, true }, await Locked());
            // Two stars held against the three needed leave the one star the message names.
            Assert.Equal("YOU NEED 1 MORE STAR.", await status.ReasonChallengeLocked(3));

            // A lower score keeps the better result; a higher one replaces it, stars included.
            await results.SaveOfflineChallengeResult(new OfflineChallengeResult { ChallengeNumber = 1, NumOfStars = 3, Score = 9 });
            // Score 9 is below the stored 10, so its 3 stars are dropped with it and the total
            // stays at 2.
            Assert.False(await status.IsChallengeUnlocked(3));
            await results.SaveOfflineChallengeResult(new OfflineChallengeResult { ChallengeNumber = 1, NumOfStars = 3, Score = 14 });
            // Score 14 beats 10, so stage 1 now holds 3 stars. With stage 2's one star that makes
            // 4, enough for stage 3.
            Assert.True(await status.IsChallengeUnlocked(3));

            // Stage 4 needs 5 stars and a star on stage 3.
            await results.SaveOfflineChallengeResult(new OfflineChallengeResult { ChallengeNumber = 3, NumOfStars = 0, Score = 5 });
            // Stage 3 saved with no star leaves 4 stars. The message names the previous stage
            // rather than a missing star, so a starless stage counts as not completed and that
            // reason is given first.
            Assert.Equal(new[] { false, false, false, true }, await Locked());
            Assert.Equal("YOU MUST COMPLETE THE PREVIOUS CHALLENGE.", await status.ReasonChallengeLocked(4));
            // Score 30 beats 5 and replaces the starless result, giving 3 + 1 + 1 = 5 stars and a
            // star on stage 3, so all four stages open.
            await results.SaveOfflineChallengeResult(new OfflineChallengeResult { ChallengeNumber = 3, NumOfStars = 1, Score = 30 });
            Assert.Equal(new[] { false, false, false, false }, await Locked());
        }

        [Fact]
        public async Task EveryStageLoadsAsAPlayableGameWithRisingStarScores()
        {
            var specs = new OfflineChallengeSpecService(Storage);
            var persistence = new OfflineGamePersistenceService(Storage);
            // Starting from zeros means stage 1's star scores only have to be positive; after
            // that, each stage is compared with the one before.
            var previous = new[] { 0, 0, 0 };
            for (var n = 1; n <= specs.GetOfflineChallengeSpecCount(); n++)
            {
                var spec = await specs.GetOfflineChallengeSpec(n);
                var stars = new[] { spec.Star1Score, spec.Star2Score, spec.Star3Score };
                Assert.Equal(n, spec.ChallengeNumber);
                Assert.InRange(spec.DiceDefinition.Count, 1, 5);
                // Zip pairs each star score with the same star of the previous stage. For example,
                // stage 2's second-star score must exceed stage 1's second-star score.
                Assert.True(stars[0] < stars[1] && stars[1] < stars[2] && stars.Zip(previous).All(s => s.First > s.Second), $"stars of stage {n}");
                previous = stars;

                // Each stage is built into a stored game and loaded back, showing that its spec
                // yields a scorecard with no missing boxes.
                var id = await new OfflineChallengeFactory(persistence).CreateGame(spec);
                var manager = await new ChallengeManagerFactory(null, persistence).LoadOfflineChallenge(OfflineGameType.Challenge, id);
                Assert.All(manager.ScorecardSpec.UpperSection.Concat(manager.ScorecardSpec.LowerSection), Assert.NotNull);
                Assert.Equal("1", manager.GameData.NextPlayer);
            }
            // Removes the challenge games this loop created so they do not pile up in storage.
            await persistence.DeleteAllGames(OfflineGameType.Challenge);
        }

        [Fact]
        public async Task PlayingStageOneKeepsTheBestResultAndItsFirstStarUnlocksStageTwo()
        {
            // These are the path parts of the stored stage-1 results. Deleting the file here and
            // at the end makes the first play below the only result at the start.
            string[] resultsFile = { "OfflineChallenges", "1" };
            await Storage.DeleteFileFromLocalStorage(resultsFile);
            var persistence = new OfflineGamePersistenceService(Storage);
            var specs = new OfflineChallengeSpecService(Storage);
            var results = new OfflineChallengeResultsService(Storage);
            var status = new OfflineChallengeStatusService(specs, results);
            var spec = await specs.GetOfflineChallengeSpec(1);

            // As ChallengeGameScreen plays a stage: each turn the die settles on the given face and is scored in the
            // next box; at the end the result is saved with the stars its score reaches and the games are deleted.
            async Task Play(params string[] faces)
            {
                var id = await new OfflineChallengeFactory(persistence).CreateGame(spec);
                var manager = await new ChallengeManagerFactory(null, persistence).LoadOfflineChallenge(OfflineGameType.Challenge, id);
                List<PlayerFinalScore> finalScores = null;
                manager.ChallengeFinished += (_, scores) => finalScores = scores;
                for (var turn = 0; turn < faces.Length; turn++)
                {
                    manager.RollDice();
                    // Overwriting the rolled value of die d1 makes each turn's score depend only
                    // on the given face, not on the random roll.
                    manager.GameData.Dice["d1"].Value = faces[turn];
                    // Turn n scores in the n-th upper box of the spec, so six faces fill six
                    // boxes.
                    manager.SelectScore(spec.ScorecardDefinition.UpperSection[turn].Name);
                    manager.EndTurn();
                }
                // finalScores is set by the ChallengeFinished handler, which this line relies on
                // the last EndTurn raising; the first entry's score is taken.
                var score = finalScores[0].Score;
                await results.SaveOfflineChallengeResult(new OfflineChallengeResult
                {
                    ChallengeNumber = spec.ChallengeNumber,
                    Score = score,
                    NumOfStars = score >= spec.Star3Score ? 3 : score >= spec.Star2Score ? 2 : score >= spec.Star1Score ? 1 : 0
                });
                await persistence.DeleteAllGames(OfflineGameType.Challenge);
            }

            async Task Check(int score, int stars, bool stageTwoLocked)
            {
                var stored = (await results.LoadAllOfflineChallengeResultModels())[1];
                Assert.Equal((score, stars), (stored.Score, stored.NumOfStars));
                // Stage 2 being open is checked as the opposite of the expected lock.
                Assert.Equal(!stageTwoLocked, await status.IsChallengeUnlocked(2));
            }

            await Play("1", "1", "1", "1", "1", "1");
            // Six ones score 1, below the first star, so 0 stars are stored and stage 2 stays
            // locked.
            await Check(1, 0, true);
            // 1 + 2 + 6 = 9, the first star's score.
            await Play("1", "2", "6", "6", "6", "6");
            await Check(9, 1, false);
            // A lower score keeps the stored result.
            await Play("6", "6", "6", "6", "6", "6");
            await Check(9, 1, false);
            // Deleting the results file again leaves stage 1 with no stored result for later
            // tests.
            await Storage.DeleteFileFromLocalStorage(resultsFile);
        }
    }
}
