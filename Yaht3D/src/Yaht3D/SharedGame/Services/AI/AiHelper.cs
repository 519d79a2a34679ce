/*
 * Static helpers that summarise an array of die face values: where a value first appears, how many
 * dice show each face, which face is most common, and the longest run of consecutive faces.
 * GetTallies builds the count array that GetMostTalliedValue reads, while the two run finders work
 * on the raw dice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Yaht3D.SharedGame.Services.AI;

public static class AiHelper
{
    public static int GetIndexOfFirst(byte[] dice, int value)
    {
        // Only the first five entries are checked, so dice must hold at least five values; -1
        // means no match.
        for (var i = 0; i < 5; i++)
        {
            if (dice[i] == value)
            {
                return i;
            }
        }

        return -1;
    }
    
    public static int[] GetTallies(byte[] dice, int maxValue)
    {
        List<int> tallies = new List<int>(maxValue);
        // Faces index the array directly, so maxValue+1 slots are made and slot 0 stays zero; a
        // die above maxValue throws. E.g. dice {2,2,5} with max 6 gives [0,0,2,0,0,1,0].
        for (var i = 0; i <= maxValue; i++)
        {
            tallies.Add(0);
        }

        var talliesArray = tallies.ToArray();

        for (var i = 0; i < dice.Length; i++)
        {
            talliesArray[dice[i]]++;
        }
        
        return talliesArray;
    }
    
    public static int GetMostTalliedValue(int[] tally)
    {
        // Skipping index 0 and starting at 1 means a face needs one die to qualify, else 0 is
        // returned; >= lets the higher face win ties, e.g. [0,0,2,0,0,2,0] gives 5.
        var maxTally = 1;
        var maxValIndex = 0;

        for (var i = 1; i < tally.Length; i++)
        {
            if (tally[i] >= maxTally)
            {
                maxTally = tally[i];
                maxValIndex = i;
            }
        }

        return maxValIndex;
    }

    public static void FindBestConsecutiveSequence(byte[] dice, out int bestStart, out int bestLength)
    {
        // Each value leaves the set as it joins a run, so runs are measured once; e.g. {3,4,5,5,1}
        // gives start 3, length 3, and empty dice leave both outputs 0.
        var diceSet = new HashSet<byte>(dice);

        bestLength = 0;
        bestStart = 0;

        while (diceSet.Count > 0)
        {
            var n = diceSet.First();
            diceSet.Remove(n);

            var start = (int)n;

            while (diceSet.Remove((byte)(start- 1)))
            {
                start--;
            }

            var end = (int)n;
            
            while (diceSet.Remove((byte)(end + 1)))
            {
                end++;
            }

            var length = (end - start) + 1;

            if (length > bestLength)
            {
                bestLength = length;
                bestStart = start;
            }
        }
    }
    
    
    public static int CountConsecutiveDice(byte[] dice)
    {
        // Filter out duplicates.
        var diceToCheck = dice.OrderBy(x => x).Distinct().ToArray();

        // Empty input stays 0; e.g. {1,2,3,5,6} counts 3, resets at 5, ends on 2.
        var consecutiveCount = diceToCheck.Length == 0 ? 0 : 1;

        var longestConsecutiveCount = 0;

		for (var i = 0; i < diceToCheck.Length - 1; i++) {
			// Is the next number one number along?
			if (diceToCheck[i] + 1 == diceToCheck[i + 1]) {
				consecutiveCount++;
			} else {
				longestConsecutiveCount = Math.Max(consecutiveCount, longestConsecutiveCount);
				consecutiveCount = 1;
			}
		}

		// Closes the final run, which the loop never compares.
		longestConsecutiveCount = Math.Max(consecutiveCount, longestConsecutiveCount);

		return longestConsecutiveCount;
    }
}
