/*
 * Turns the name-plus-parameters definitions built by GameSpecFactory into scoring entries.
 * CreateScorecardSpec passes each of the four parts of a ScorecardDefinition through
 * MakeIScorecardEntry, keeps the list order, and gives every entry the same joker rules object.
 * MakeIScorecardEntry chooses the entry type from the part of the name before the first hyphen and
 * reads numeric settings from Parameters.
 */
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.Entries;
using Yaht3D.SharedGame.ChallengeManagers.Scorecards.JokerRules;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Models.InGame;

namespace Yaht3D.SharedGame.ChallengeManagers;

public static class ScoreSpecFactory
{
    public static ScorecardSpec CreateScorecardSpec(ScorecardDefinition scorecardDefinition)
    {
        // One joker rules object is created per call and shared by all entries of this scorecard,
        // so any state it holds is common to them.
        var jokerRules = new YahtzeeJokerRules();
        // UpperSection and LowerSection must not be null, because Select on a null source throws
        // ArgumentNullException.
        var upperSection = scorecardDefinition.UpperSection
            .Select(s => MakeIScorecardEntry(s, jokerRules)).ToList();
        // A null UpperBonus or YahtzeeBonus gives a null entry rather than an exception.
        var upperBonus = MakeIScorecardEntry(scorecardDefinition.UpperBonus, jokerRules);
        var lowerSection = scorecardDefinition.LowerSection
            .Select(s => MakeIScorecardEntry(s, jokerRules)).ToList();
        var yahtzeeBonus = MakeIScorecardEntry(scorecardDefinition.YahtzeeBonus, jokerRules);

        return new ScorecardSpec()
        {
            UpperSection = upperSection,
            UpperBonus = upperBonus,
            LowerSection = lowerSection,
            YahtzeeBonus = yahtzeeBonus
        };
    }

    /// <summary>
    /// Returns null, despite the non-nullable return type, when the definition is null or its name
    /// prefix matches no case, so callers must allow for a null result.
    /// </summary>
    public static IScorecardEntry MakeIScorecardEntry(ScorecardEntryDefinition scorecardEntryDefinition, IJokerRules jokerRules)
    {
        IScorecardEntry element = null!;
        if (scorecardEntryDefinition != null)
        {
            // Only the text before the first '-' selects the type, so "ones-2" still builds a ones
            // entry, and the full Name with its suffix is passed on to the entry. A null Name
            // throws NullReferenceException here.
            switch (scorecardEntryDefinition.Name.Split('-')[0])
            {
                // Upper rows take their face value, 1 to 12, from the case and ignore Parameters.
                case "ones":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 1, jokerRules);
                    break;
                case "twos":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 2, jokerRules);
                    break;
                case "threes":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 3, jokerRules);
                    break;
                case "fours":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 4, jokerRules);
                    break;
                case "fives":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 5, jokerRules);
                    break;
                case "sixes":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 6, jokerRules);
                    break;
                case "sevens":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 7, jokerRules);
                    break;
                case "eights":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 8, jokerRules);
                    break;
                case "nines":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 9, jokerRules);
                    break;
                case "tens":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 10, jokerRules);
                    break;
                case "elevens":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 11, jokerRules);
                    break;
                case "twelves":
                    element = new UpperSectionScorecardEntry(scorecardEntryDefinition.Name, 12, jokerRules);
                    break;
                case "2ofAKind":
                    element = new TwoOfAKindScorecardEntry(scorecardEntryDefinition.Name, jokerRules);
                    break;
                case "3ofAKind":
                    element = new ThreeOfAKindScorecardEntry(scorecardEntryDefinition.Name, jokerRules);
                    break;
                case "4ofAKind":
                    element = new FourOfAKindScorecardEntry(scorecardEntryDefinition.Name, jokerRules);
                    break;
                case "fullHouse":
                    // Fixed-score entries parse Parameters with int.Parse, so an empty string such
                    // as the one upper rows carry, or any non-numeric text, throws
                    // FormatException.
                    element = new FullHouseScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "smallStraight":
                    element = new SmallStraightScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "largeStraight":
                    element = new LargeStraightScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "yahtzee":
                    element = new YahtzeeScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "choice":
                    element = new ChoiceScorecardEntry(scorecardEntryDefinition.Name, jokerRules);
                    break;
                case "upperBonus":
                    // Expects "score,threshold", e.g. "35,63". Fewer than two parts throws
                    // IndexOutOfRangeException, and any parts after the second are ignored.
                    var parameters = scorecardEntryDefinition.Parameters.Split(',');
                    element = new UpperBonusScorecardEntry(scorecardEntryDefinition.Name, int.Parse(parameters[0]), 
                        int.Parse(parameters[1]), jokerRules);
                    break;
                case "yahtzeeBonus":
                    element = new YahtzeeBonusScorecardEntry(scorecardEntryDefinition.Name, 
                        int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                
                // The Yacht-only names follow; 4ofAKind and choice above serve both games.
                case "yachtFullHouse":
                    element = new YachtFullHouseScorecardEntry(scorecardEntryDefinition.Name, jokerRules);
                    break;
                case "small1To5":
                    element = new Small1To5ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "large2To6":
                    element = new Large2To6ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "yacht":
                    element = new YachtScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                // Each straight name maps to its own entry type, and each takes its score from
                // Parameters, which GameSpecFactory sets to 30.
                case "straight1To5":
                    element = new Straight1To5ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "straight2To6":
                    element = new Straight2To6ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "straight3To7":
                    element = new Straight3To7ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "straight4To8":
                    element = new Straight4To8ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "straight5To9":
                    element = new Straight5To9ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "straight6To10":
                    element = new Straight6To10ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "straight7To11":
                    element = new Straight7To11ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
                case "straight8To12":
                    element = new Straight8To12ScorecardEntry(scorecardEntryDefinition.Name, int.Parse(scorecardEntryDefinition.Parameters), jokerRules);
                    break;
            }
        }

        return element;
    }
}
