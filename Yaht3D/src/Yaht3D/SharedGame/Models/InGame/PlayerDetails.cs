/*
 * Describes one player in a game, human by default or a computer with a difficulty. A member-wise
 * copy is a full clone because every property is a string.
 */
using System;

namespace Yaht3D.SharedGame.Models.InGame
{

    [Serializable]
    public class PlayerDetails
    {
		public string Id { get; set; }
		public string Name { get; set; }
		public string PlayerType { get; set; } = "Human";

		public string ComputerDifficulty { get; set; }

		public PlayerDetails DeepClone()
		{
			return (PlayerDetails) MemberwiseClone();
		}
	}
}
