/*
 * Stores a player's scores as a dictionary from category key to points. The protected constructor
 * supports binary serialization. DeepClone builds a new dictionary with the same entries, which is
 * a full copy because the values are ints.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Yaht3D.SharedGame.Models.InGame
{
    [Serializable]
    public class Scorecard : Dictionary<string, int>
    {
        public Scorecard()
        {
        }

        protected Scorecard(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        private Scorecard(Scorecard scorecard) : base(scorecard)
        {
        }

        public Scorecard DeepClone()
        {
            return new Scorecard(this);
        }
    }
}
