/*
 * The dice for a game, listed as one DieDefinition per die.
 */
using System.Collections.Generic;

namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class DiceDefinition : List<DieDefinition>
    {
    }

}
