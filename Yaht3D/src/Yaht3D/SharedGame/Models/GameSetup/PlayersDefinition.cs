/*
 * The players for a game setup, as a list of PlayerDetails.
 */
using System.Collections.Generic;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Models.GameSetup
{
	public class PlayersDefinition : List<PlayerDetails>
	{
	}
}
