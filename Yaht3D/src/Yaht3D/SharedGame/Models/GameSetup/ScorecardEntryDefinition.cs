/*
 * One scorecard entry in setup form: an entry name plus its parameters as one string.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class ScorecardEntryDefinition
    {
        public string Name { get; set; }
        public string Parameters { get; set; }
    }
}
