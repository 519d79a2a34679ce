/*
 * Supplies the dice box rectangle that DiceRollSystem passes on in virtual coordinates.
 */
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Systems;

public interface IDiceArea
{
    Rectangle DiceArea { get; }
}
