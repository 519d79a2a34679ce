/*
 * One die in play, holding its face as text and whether it is held. A member-wise copy fully
 * clones it.
 */
using System;

namespace Yaht3D.SharedGame.Models.InGame
{
    [Serializable]
    public class Die
    {
        public string Value { get; set; }
        public bool IsHeld { get; set; }

        public Die DeepClone()
        {
            return (Die) MemberwiseClone();
        }
    }
}
