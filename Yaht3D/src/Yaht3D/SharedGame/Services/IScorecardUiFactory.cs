/*
 * Contract that builds a game's ScorecardControl from its scorecard spec, dice definition, player
 * count and a particle renderer.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Services
{
    public interface IScorecardUiFactory
    {
        ScorecardControl MakeScorecardForGame(ScorecardSpec scorecardSpec, DiceDefinition diceDefinition, int numOfPlayers, IDeferredParticleRenderer deferredParticleRenderer);
    }
}
