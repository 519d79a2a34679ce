/*
 * One stored local high score: a lookup key and its score.
 */
namespace Yaht3D.SharedGame.Models.Other
{
    public class LocalHighScoreEntry
    {
        public string Key { get; set; }
        public int Score { get; set; }
    }
}
