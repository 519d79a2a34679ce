/*
 * Renames scorecard entries in place so that repeated names become unique, upper section first and
 * then lower. The first occurrence keeps its name and later ones get a numeric suffix, so three
 * entries named Chance become Chance, Chance-2 and Chance-3.
 */
using Yaht3D.SharedGame.Models.GameSetup;

namespace Yaht3D.SharedGame.Extensions;

public static class ScorecardDefinitionExtensions
{
    public static void Disambiguate(this ScorecardDefinition scorecardDefinition)
    {
        // One count dictionary spans both sections, so a lower entry that repeats an upper name is
        // also suffixed.
        Dictionary<string, int> nameCount = new Dictionary<string, int>();

        foreach (var scorecardEntryDefinition in scorecardDefinition.UpperSection)
        {
            scorecardEntryDefinition.Name = MakeNewName(scorecardEntryDefinition, nameCount);
        }
        foreach (var scorecardEntryDefinition in scorecardDefinition.LowerSection)
        {
            scorecardEntryDefinition.Name = MakeNewName(scorecardEntryDefinition, nameCount);
        }
    }

    private static string MakeNewName(ScorecardEntryDefinition scorecardEntryDefinition, Dictionary<string, int> nameCount)
    {
        string newName = scorecardEntryDefinition.Name;
        if (nameCount.TryGetValue(scorecardEntryDefinition.Name, out int count))
        {
            count++;
            nameCount[scorecardEntryDefinition.Name] = count;
            newName = $"{newName}-{count}";
        }
        else
        {
            nameCount.Add(newName, 1);
        }
        return newName;
    }
}
