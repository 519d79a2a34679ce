/*
 * Content paths for the three sound effects DiceRollerManager loads and registers with its sound
 * system.
 */
namespace Galmeren.DiceRoller.Initialisation
{
    public class SoundSpec
    {
        public string DiceCollisionSoundEffectPath { get; set; }
        public string FloorCollisionSoundEffectPath { get; set; }
        public string DiceTrayTransitionSoundEffectPath { get; set; }
    }
}
