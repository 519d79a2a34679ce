/*
 * Setup details for one player: name, human or computer type, and computer difficulty. DeepClone
 * copies all three into a new instance. The explicit IDeepCloneable.DeepClone returns that same
 * kind of copy to callers that hold only the non-generic interface.
 */
using Yaht3D.SharedGame.Interfaces;

namespace Yaht3D.SharedGame.Models.GameSetup
{
    public class PlayerInfo : IDeepCloneable<PlayerInfo>
    {
        public string Name { get; set; }
        public PlayerType PlayerType { get; set; }
        public Difficulty ComputerDifficulty { get; set; }

        public PlayerInfo DeepClone()
        {
            return new PlayerInfo
            {
                Name = Name, 
                PlayerType = PlayerType,
                ComputerDifficulty = ComputerDifficulty
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
