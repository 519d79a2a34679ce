/*
 * Choices for an online game: rule set, dice sides and kind of opponent.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class OnlineGameConfiguration
    {
        public GameRules GameRules { get; set; }
        public NumOfSidesOnDice NumOfSidesOnDice { get; set; }
        public OpponentType OpponentType { get; set; }
    }
}
