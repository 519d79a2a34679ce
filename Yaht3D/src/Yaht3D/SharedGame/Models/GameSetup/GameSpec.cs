/*
 * Everything needed to set up a game: its name and its scorecard, dice and player definitions.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class GameSpec
    {
        public string Name { get; set; }
        public ScorecardDefinition ScorecardDefinition { get; set; }
        public DiceDefinition DiceDefinition { get; set; }
		public PlayersDefinition PlayersDefinition { get; set; }
	}
}
