/*
 * Kind of action taken during a turn; None is 0.
 */
namespace Yaht3D.SharedGame.Models.InGame
{
    public enum TurnTakenType
    {
        None = 0,
        RollDice = 1,
        HoldDice = 2,
        UnholdDice = 3,
        SelectScore = 4,
        EndTurn = 5,
    }
}
