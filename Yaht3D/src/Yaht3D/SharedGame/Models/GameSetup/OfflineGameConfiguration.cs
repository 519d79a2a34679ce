/*
 * Choices for an offline game: rule set, dice sides and player count, plus six fixed player slots,
 * Player1 to Player6, one for each possible player.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class OfflineGameConfiguration
    {
        public GameRules GameRules { get; set; }
        public NumOfSidesOnDice NumOfSidesOnDice { get; set; }
        public NumOfPlayers NumOfPlayers { get; set; }
        public PlayerInfo Player1 { get; set; }
        public PlayerInfo Player2 { get; set; }
        public PlayerInfo Player3 { get; set; }
        public PlayerInfo Player4 { get; set; }
        public PlayerInfo Player5 { get; set; }
        public PlayerInfo Player6 { get; set; }
    }
}
