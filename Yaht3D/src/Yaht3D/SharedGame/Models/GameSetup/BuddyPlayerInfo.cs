/*
 * Holds only the name of a buddy player.
 */
namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class BuddyPlayerInfo
    {
        public string Name { get; set; }
    }
}
