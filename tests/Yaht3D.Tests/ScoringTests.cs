/*
 * Checks ScoringService against scorecards built from named game specs. Each theory case builds a
 * one-player game, sets five fixed dice and compares the score one entry would get. The two facts
 * then fill in a scorecard step by step. They check the upper bonus threshold, how the total
 * counts both bonuses, and which entries the joker rules allow once a yahtzee has been scored or
 * scratched. Every test builds its own game through NewGame, so no scorecard is shared between
 * tests.
 */
using Yaht3D.SharedGame.ChallengeManagers;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.Services;
using Xunit;

namespace Yaht3D.Tests
{
    public class ScoringTests
    {
        // The scoring service and a fresh scorecard for a named game, built as ChallengeManagerFactory builds them.
        private static (ScoringService, Scorecard) NewGame(string game, NumOfSidesOnDice sides)
        {
            var players = new PlayersDefinition { new PlayerDetails { Id = "1", Name = "P1" } };
            var gameSpec = GameSpecFactory.MakeGameSpecForNamedGame(game, sides, players);
            var scoringService = new ScoringService(ScoreSpecFactory.CreateScorecardSpec(gameSpec.ScorecardDefinition));
            // The scorecard is looked up by the single player's id "1", in game data built from
            // the same spec the scoring service was made from.
            return (scoringService, GameDataFactory.CreateGameData(gameSpec).ScorecardByPlayer["1"]);
        }

        /// <summary>
        /// Names the dice d1, d2 and so on in the order given and keeps each value as the split
        /// string, so "6,6,2,6,1" gives d1 = "6" through d5 = "1".
        /// </summary>
        private static Dictionary<string, Die> Dice(string values) =>
            values.Split(',').Select((value, i) => (value, i)).ToDictionary(d => $"d{d.i + 1}", d => new Die { Value = d.value });

        /// <summary>
        /// When the pattern holds, sum entries expect the total of all five dice, and they expect 0
        /// otherwise: 3,3,3,4,5 for 3ofAKind is 18 and 2,2,2,2,5 for 4ofAKind is 13. Fixed entries
        /// expect fullHouse 25, smallStraight 30, largeStraight 40 and yahtzee 50. In the yacht
        /// game the full house is a sum (2,3,2,3,3 gives 13) and each straight is 30.
        /// </summary>
        [Theory]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "1,1,1,2,2", "ones", 3)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "6,6,2,6,1", "sixes", 18)]
        [InlineData("yacht", NumOfSidesOnDice.Eight, "8,8,2,3,1", "eights", 16)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "3,3,3,4,5", "3ofAKind", 18)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "3,3,1,4,5", "3ofAKind", 0)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "2,2,2,2,5", "4ofAKind", 13)]
        [InlineData("yacht", NumOfSidesOnDice.Six, "2,2,2,5,5", "4ofAKind", 0)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "2,3,2,3,3", "fullHouse", 25)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "2,3,2,3,4", "fullHouse", 0)]
        [InlineData("yacht", NumOfSidesOnDice.Six, "2,3,2,3,3", "yachtFullHouse", 13)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "1,2,3,4,6", "smallStraight", 30)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "1,2,3,5,6", "smallStraight", 0)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "6,2,3,4,5", "largeStraight", 40)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "1,2,3,4,6", "largeStraight", 0)]
        [InlineData("yacht", NumOfSidesOnDice.Six, "5,4,3,2,1", "small1To5", 30)]
        [InlineData("yacht", NumOfSidesOnDice.Six, "2,3,4,5,6", "small1To5", 0)]
        [InlineData("yacht", NumOfSidesOnDice.Six, "2,3,4,5,6", "large2To6", 30)]
        [InlineData("yacht", NumOfSidesOnDice.Eight, "4,5,6,7,8", "straight4To8", 30)]
        [InlineData("yacht", NumOfSidesOnDice.Eight, "3,4,5,6,7", "straight4To8", 0)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "5,5,5,5,5", "yahtzee", 50)]
        [InlineData("yahtzee", NumOfSidesOnDice.Eight, "5,5,5,5,4", "yahtzee", 0)]
        [InlineData("yacht", NumOfSidesOnDice.Six, "2,2,2,2,2", "yacht", 50)]
        [InlineData("yahtzee", NumOfSidesOnDice.Six, "6,5,1,3,2", "choice", 17)]
        public void EachEntryScoresItsDice(string game, NumOfSidesOnDice sides, string dice, string entry, int expected)
        {
            var (scoring, scorecard) = NewGame(game, sides);

            Assert.Equal(expected, scoring.CalculateScoreForEntry(entry, scorecard, Dice(dice)));
        }

        [Fact]
        public void UpperBonusNeedsTheThresholdAndTheTotalCountsBothBonuses()
        {
            var (scoring, scorecard) = NewGame("yahtzee", NumOfSidesOnDice.Six);
            var dice = Dice("1,2,3,4,5");
            // The upper boxes first total 3+6+9+12+15+12 = 57, below the threshold, so the bonus
            // is 0; raising sixes to 18 below makes 63 and the bonus 35.
            foreach (var (entry, score) in new[] { ("ones", 3), ("twos", 6), ("threes", 9), ("fours", 12), ("fives", 15), ("sixes", 12) })
            {
                scorecard[entry] = score;
            }
            Assert.Equal(0, scoring.CalculateScoreForEntry("upperBonus", scorecard, dice));

            scorecard["sixes"] = 18;
            Assert.Equal(35, scoring.CalculateScoreForEntry("upperBonus", scorecard, dice));

            scorecard["upperBonus"] = 35;
            scorecard["yahtzee"] = 50;
            scorecard["yahtzeeBonus"] = 2;
            // The total is 63 for the upper boxes, plus the 35 bonus, the 50 yahtzee and 200 for a
            // yahtzeeBonus of 2, so that entry holds a count worth 100 each rather than points.
            Assert.Equal(63 + 35 + 50 + 200, scoring.GetTotalScore(scorecard));
        }

        [Fact]
        public void JokerRulesApplyToASecondYahtzee()
        {
            var (scoring, scorecard) = NewGame("yahtzee", NumOfSidesOnDice.Six);
            var fourFours = Dice("4,4,4,4,4");

            // With the yahtzee box scratched there is no joker: a yahtzee is no full house.
            scorecard["yahtzee"] = 0;
            // Selection is still allowed; only the score drops to 0.
            Assert.True(scoring.CanSelectEntry("fullHouse", scorecard, fourFours));
            Assert.Equal(0, scoring.CalculateScoreForEntry("fullHouse", scorecard, fourFours));

            // With a scored yahtzee the matching upper box must be taken first...
            scorecard["yahtzee"] = 50;
            Assert.True(scoring.CanSelectEntry("fours", scorecard, fourFours));
            Assert.False(scoring.CanSelectEntry("fullHouse", scorecard, fourFours));
            // Under the joker the matching upper box scores its normal count: five fours give 20.
            Assert.Equal(20, scoring.CalculateScoreForEntry("fours", scorecard, fourFours));

            // ...then any lower box, at its full value, and the upper boxes only once the lower ones are used.
            scorecard["fours"] = 12;
            Assert.True(scoring.CanSelectEntry("fullHouse", scorecard, fourFours));
            // Ones is refused while lower boxes stay open, even though fours is now filled.
            Assert.False(scoring.CanSelectEntry("ones", scorecard, fourFours));
            Assert.Equal(25, scoring.CalculateScoreForEntry("fullHouse", scorecard, fourFours));
            // LargeStraight gets its full 40 although five fours form no straight.
            Assert.Equal(40, scoring.CalculateScoreForEntry("largeStraight", scorecard, fourFours));
            foreach (var entry in new[] { "3ofAKind", "4ofAKind", "fullHouse", "smallStraight", "largeStraight", "choice" })
            {
                scorecard[entry] = 0;
            }
            // Once all six lower entries are filled, an upper box can be chosen again, but ones
            // scores 0 because no die shows a one.
            Assert.True(scoring.CanSelectEntry("ones", scorecard, fourFours));
            Assert.Equal(0, scoring.CalculateScoreForEntry("ones", scorecard, fourFours));
        }
    }
}
