/*
 * Setup for one die: its name and how many sides it has.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
	public class DieDefinition
    {
        public string Name { get; set; }
        public NumOfSidesOnDice NumOfSidesOnDice { get; set; }
    }

}
