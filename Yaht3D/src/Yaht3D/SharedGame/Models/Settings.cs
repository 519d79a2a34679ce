/*
 * Holds the sound effects and music switches. Default turns both off.
 */
namespace Yaht3D.SharedGame.Models
{
    public class Settings
    {
        public bool IsSoundEffectsOn { get; set; }
        public bool IsMusicOn { get; set; }

        public static Settings Default()
        {
            return new Settings {IsSoundEffectsOn = false, IsMusicOn = false};
        }
    }
}
