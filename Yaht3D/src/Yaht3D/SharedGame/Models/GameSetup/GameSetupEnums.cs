/*
 * Game setup choices: difficulty, mode, rule set, player count, dice sides, opponent type and
 * player type.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
    public enum Difficulty
    {
        Easy = 0,
        Medium = 1,
        Hard = 2,
    }

    public enum GameMode
    {
        PassNPlay = 0,
        Online = 1,
        OnlineBuddies = 2,
    }

    public enum GameRules
    {
        Yacht = 0,
        Yahtzee = 1,
    }

    public enum NumOfPlayers
    {
        /// <summary>
        /// Values equal the counts, so (int)NumOfPlayers.Four is 4.
        /// </summary>
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
    }

    public enum NumOfSidesOnDice
    {
        /// <summary>
        /// Zero-based, so (int)NumOfSidesOnDice.Six is 0, not 6.
        /// </summary>
        Six = 0,
        Eight = 1,
        Ten = 2,
        Twelve = 3,
    }

    public enum OpponentType
    {
        Random = 0,
        Buddies = 1,
    }

    public enum PlayerType
    {
        Human = 0,
        Computer = 1,
    }
}
