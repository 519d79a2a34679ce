/*
 * Holds one player's id, name, player type and final score as a mutable value type.
 */
namespace Yaht3D.SharedGame.ChallengeManagers
{
    public struct PlayerFinalScore
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Score { get; set; }
        public string PlayerType { get; set; }
    }
}
