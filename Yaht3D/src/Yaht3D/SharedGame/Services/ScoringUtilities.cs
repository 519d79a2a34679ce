/*
 * Pure helper functions for scoring dice: turning the dice's string values into sorted numbers or
 * per-face counts, measuring runs of consecutive values and summing faces. Every die value is
 * parsed with int.Parse, so a non-numeric value throws FormatException.
 */
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.Services
{
    public static class ScoringUtilities
    {
        public static int[] GetSortedDiceValues(Dictionary<string, Die> dice)
        {
            return dice.Values
                .Select(d => int.Parse(d.Value))
                .OrderBy(v => v)
                .ToArray();
        }

        /// <summary>
        /// Returns a 13-slot array indexed by face value; for dice 3, 3, 5 slot 3 holds 2 and slot
        /// 5 holds 1. A value above 12 or below 0 throws IndexOutOfRangeException.
        /// </summary>
        public static int[] GetTallies(Dictionary<string, Die> dice)
        {
            const int numOfPossibleValues = 13; // 0 and 1 to 12
            var tallies = new List<int>(numOfPossibleValues);
            for (var index = 0; index <= numOfPossibleValues - 1; index++)
            {
                tallies.Add(0);
            }

            var talliesArray = tallies.ToArray();

            foreach (var die in dice.Values)
            {
                talliesArray[int.Parse(die.Value)]++;
            }

            return talliesArray;
        }
        
        /// <summary>
        /// Returns the length of the longest run of consecutive distinct values; for 1, 2, 2, 3, 5,
        /// 6 the distinct values form runs 1-2-3 and 5-6, so the result is 3. Empty input gives 0.
        /// </summary>
        public static int CountConsecutiveDice(int[] dice)
        {
            var distinctDice = dice.OrderBy(x => x).Distinct().ToArray();
            var count = distinctDice.Length == 0 ? 0 : 1;
            var best = 0;
            for (var index = 0; index < distinctDice.Length - 1; index ++)
            {
                if (distinctDice[index] + 1 == distinctDice[index + 1])
                {
                    count++;
                }
                else
                {
                    // A gap ends the current run, so the best length so far is kept and counting
                    // starts again at 1.
                    best = System.Math.Max(count, best);
                    count = 1;
                }
            }

            // The last run is never closed by a gap inside the loop, so it is compared here.
            best = System.Math.Max(count, best);

            return best;
        }

        /// <summary>
        /// True only when each value is exactly one more than the value before it, so the input
        /// must already be sorted and have no repeats: 2, 3, 4, 5, 6 passes while 1, 2, 2, 3, 4
        /// fails. A single die passes, and an empty array fails because 0 never equals -1.
        /// </summary>
        public static bool CheckConsecutiveDice(int[] dice)
        {
            var count = 0;
            for (var index = 0; index < dice.Length - 1; index ++)
            {
                if (dice[index] + 1 == dice[index + 1])
                {
                    count++;
                }
            }

            return count == dice.Length - 1;
        }
        
        /// <summary>
        /// With no value every die is summed; with a value only matching dice count, so for 2, 3,
        /// 3, 5 and value 3 the result is 6.
        /// </summary>
        public static int Sum(int[] dice, int? value = null)
        {
            var total = 0;
            for (var index = 0; index < dice.Length; index++)
            {
                if (value != null && dice[index] != value.Value)
                {
                    continue;
                }
                total += dice[index];
            }

            return total;
        }
    }
}
