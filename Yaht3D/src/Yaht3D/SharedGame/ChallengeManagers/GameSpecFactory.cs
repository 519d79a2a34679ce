/*
 * Builds the full GameSpec for a Yacht or Yahtzee game from a game name, a die size and a players
 * definition. MakeGameSpecForNamedGame picks a builder by name and then sets the spec's Name. Each
 * builder makes five identical dice and uses the shared number rows from
 * MakeUpperScorecardDefinition. Each then adds its own lower section, and Yahtzee also derives an
 * upper bonus and a Yahtzee bonus from the die size. Every scorecard row is only a name plus a
 * Parameters string, which ScoreSpecFactory later turns into a scoring entry, so the names and
 * parameter formats here must match the cases it switches on.
 */
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.Helpers;
using Yaht3D.SharedGame.Models.GameSetup;

namespace Yaht3D.SharedGame.ChallengeManagers;

public static class GameSpecFactory
{
    /// <summary>
    /// The name is matched case-insensitively through ToLower, so "Yahtzee" and "YAHTZEE" both
    /// work. A null gameName fails at ToLower with a NullReferenceException, and any other unknown
    /// name throws ArgumentException before any spec is built.
    /// </summary>
    public static GameSpec MakeGameSpecForNamedGame(string gameName, NumOfSidesOnDice numOfSidesOnDice, PlayersDefinition playersDefinition)
    {
        // The null! placeholder is always replaced, since the only branch that assigns nothing
        // throws.
        GameSpec gameSpec = null!;
        switch (gameName.ToLower())
        {
            case "yacht":
                gameSpec = MakeGameSpecForYacht(numOfSidesOnDice, playersDefinition);
                break;
            case "yahtzee":
                gameSpec = MakeGameSpecForYahtzee(numOfSidesOnDice, playersDefinition);
                break;
            default:
                throw new ArgumentException($"Game name '{gameName}' is not recognised.");
        }

        // Name is set here because neither builder assigns it; the helper receives the original,
        // unlowered gameName together with the die size.
        gameSpec.Name = OfflineGameNameHelper.MakeGameName(gameName, numOfSidesOnDice);
        
        return gameSpec;
    }

    /// <summary>
    /// Yacht spec: five dice, the shared upper rows and the Yacht lower rows. UpperBonus and
    /// YahtzeeBonus are not set in the initializer, and MakeIScorecardEntry turns a null definition
    /// into a null entry.
    /// </summary>
    private static GameSpec MakeGameSpecForYacht(NumOfSidesOnDice numOfSidesOnDice, PlayersDefinition playersDefinition)
    {
        var diceDefinition = new DiceDefinition();
        // Every die gets the same side count, and the count of five dice is the same for both
        // games.
        diceDefinition.AddRange(new DieDefinition[]
        {
            new () { Name = "d1", NumOfSidesOnDice = numOfSidesOnDice },
            new () { Name = "d2", NumOfSidesOnDice = numOfSidesOnDice },
            new () { Name = "d3", NumOfSidesOnDice = numOfSidesOnDice },
            new () { Name = "d4", NumOfSidesOnDice = numOfSidesOnDice },
            new () { Name = "d5", NumOfSidesOnDice = numOfSidesOnDice },
        });

        var upperScorecardDefinition = MakeUpperScorecardDefinition(numOfSidesOnDice);
        var lowerScorecardDefinition = MakeYachtLowerScorecardDefinition(numOfSidesOnDice);
        var scorecardDefinition = new ScorecardDefinition
        {
            UpperSection = upperScorecardDefinition,
            LowerSection = lowerScorecardDefinition,
        };
        
        var gameSpec = new GameSpec
        {
            DiceDefinition = diceDefinition,
            PlayersDefinition = playersDefinition,
            ScorecardDefinition = scorecardDefinition,
        };
        return gameSpec;
    }

    /// <summary>
    /// Yahtzee spec: the same dice and upper rows as Yacht, plus an upper bonus derived from the
    /// die size, the Yahtzee lower rows and a Yahtzee bonus.
    /// </summary>
    private static GameSpec MakeGameSpecForYahtzee(NumOfSidesOnDice numOfSidesOnDice, PlayersDefinition playersDefinition)
    {
        var diceDefinition = new DiceDefinition();
        diceDefinition.AddRange(new DieDefinition[]
        {
            new () { Name = "d1", NumOfSidesOnDice = numOfSidesOnDice },
            new () { Name = "d2", NumOfSidesOnDice = numOfSidesOnDice },
            new () { Name = "d3", NumOfSidesOnDice = numOfSidesOnDice },
            new () { Name = "d4", NumOfSidesOnDice = numOfSidesOnDice },
            new () { Name = "d5", NumOfSidesOnDice = numOfSidesOnDice },
        });

        var upperScorecardDefinition = MakeUpperScorecardDefinition(numOfSidesOnDice);
        var numOfSidesOnDiceInt = numOfSidesOnDice.ConvertToInt();
        // The threshold is three times the sum of faces 1 to n, since n(n+1)/2 is that sum.
        // Math.Pow yields a double and n(n+1) is always even, so the value is whole before
        // Convert.ToInt32. For n = 6: (36 + 6) / 2 = 21, times 3 = 63; for n = 12: 78 * 3 = 234.
        var upperBonusThreshold = Convert.ToInt32((
            Math.Pow(numOfSidesOnDiceInt, 2) + numOfSidesOnDiceInt) / 2) * 3;
        var upperBonusScore = 0;
        // Accumulates 5 * (1 + 2 + ... + n); for n = 6 this is 5 * 21 = 105.
        for (int i = 1; i <= numOfSidesOnDiceInt; i++)
        {
            upperBonusScore += 5 * i;
        }
    
        // This is integer division, so the result truncates: 105 / 3 = 35 for n = 6, 180 / 3 = 60
        // for 8, 275 / 3 = 91 for 10 and 390 / 3 = 130 for 12.
        upperBonusScore /= 3;
        
        // Parameters holds the score first and the threshold second, e.g. "35,63" for six sides;
        // ScoreSpecFactory splits it on the comma in the same order.
        var upperBonusScorecardDefinition = new ScorecardEntryDefinition
        {
            Name = "upperBonus",
            Parameters = $"{upperBonusScore},{upperBonusThreshold}"
        };

        var lowerScorecardDefinition = MakeYahtzeeLowerScorecardDefinition(numOfSidesOnDice);

        var yahtzeeBonusScorecardDefinition = MakeYahtzeeBonusScorecardDefinition(numOfSidesOnDice);

        var scorecardDefinition = new ScorecardDefinition
        {
            UpperSection = upperScorecardDefinition,
            UpperBonus = upperBonusScorecardDefinition,
            LowerSection = lowerScorecardDefinition,
            YahtzeeBonus = yahtzeeBonusScorecardDefinition
        };
        
        var gameSpec = new GameSpec
        {
            DiceDefinition = diceDefinition,
            PlayersDefinition = playersDefinition,
            ScorecardDefinition = scorecardDefinition,
        };
        return gameSpec;
    }

    /// <summary>
    /// Six rows are always present; a value above Six adds sevens and eights, above Eight adds
    /// nines and tens, and above Ten adds elevens and twelves. The &gt; tests compare the enum's
    /// underlying values.
    /// </summary>
    private static List<ScorecardEntryDefinition> MakeUpperScorecardDefinition(NumOfSidesOnDice numOfSidesOnDice)
    {
        var scorecardDefinitions =
            new List<ScorecardEntryDefinition>
            {
                new()
                {
                    // Upper rows carry no parameters because ScoreSpecFactory takes the face value
                    // from the name.
                    Name = "ones", Parameters = string.Empty },
                new()
                {
                    Name = "twos", Parameters = string.Empty },
                new()
                {
                    Name = "threes", Parameters = string.Empty },
                new()
                {
                    Name = "fours", Parameters = string.Empty },
                new()
                {
                    Name = "fives", Parameters = string.Empty },
                new()
                {
                    Name = "sixes", Parameters = string.Empty },
            };

        if (numOfSidesOnDice > NumOfSidesOnDice.Six)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "sevens", Parameters = string.Empty });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "eights", Parameters = string.Empty });
        }

        if (numOfSidesOnDice > NumOfSidesOnDice.Eight)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "nines", Parameters = string.Empty });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "tens", Parameters = string.Empty });
        }

        if (numOfSidesOnDice > NumOfSidesOnDice.Ten)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "elevens", Parameters = string.Empty });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "twelves", Parameters = string.Empty });
        }
        return scorecardDefinitions;
    }
        
    /// <summary>
    /// Yacht lower section: choice, yachtFullHouse and 4ofAKind for every die size, followed by
    /// straights and a yacht row chosen by size.
    /// </summary>
    private static List<ScorecardEntryDefinition> MakeYachtLowerScorecardDefinition(NumOfSidesOnDice numOfSidesOnDice)
    {
        var scorecardDefinitions =
            new List<ScorecardEntryDefinition>
            {
                new ()
                {
                    Name = "choice", Parameters = string.Empty
                },
                new ()
                {
                    Name = "yachtFullHouse", Parameters = string.Empty
                },
                new ()
                {
                    Name = "4ofAKind", Parameters = string.Empty
                },
            };

        // Six-sided dice get the two fixed straights. Other sizes list each five-long run from 1-5
        // up to the top face, each worth 30, and the yacht row rises by 10 per size step: 50, 60,
        // 70, 80.
        if (numOfSidesOnDice == NumOfSidesOnDice.Six)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "small1To5", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "large2To6", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "yacht", Parameters = "50" });
        }
        else if (numOfSidesOnDice == NumOfSidesOnDice.Eight)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight1To5", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight2To6", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight3To7", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight4To8", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "yacht", Parameters = "60" });
        }
        else if (numOfSidesOnDice == NumOfSidesOnDice.Ten)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight1To5", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight2To6", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight3To7", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight4To8", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight5To9", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight6To10", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "yacht", Parameters = "70" });
        }
        else
        {
            // Any value other than Six, Eight or Ten lands here and gets the twelve-sided rows:
            // eight straights and a yacht worth 80.
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight1To5", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight2To6", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight3To7", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight4To8", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight5To9", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight6To10", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight7To11", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "straight8To12", Parameters = "30" });
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "yacht", Parameters = "80" });
        }
        return scorecardDefinitions;
    }
    
    /// <summary>
    /// Full house (25), small straight (30) and large straight (40) have fixed values for every die
    /// size. The yahtzee row comes next and choice is last, and this list order becomes the lower
    /// section order.
    /// </summary>
    private static List<ScorecardEntryDefinition> MakeYahtzeeLowerScorecardDefinition(NumOfSidesOnDice numOfSidesOnDice)
    {
        var scorecardDefinitions =
            new List<ScorecardEntryDefinition>
            {
                new ()
                {
                    Name = "3ofAKind", Parameters = string.Empty
                },
                new ()
                {
                    Name = "4ofAKind", Parameters = string.Empty
                },
                new ()
                {
                    Name = "fullHouse", Parameters = "25"
                },
                new ()
                {
                    Name = "smallStraight", Parameters = "30"
                },
                new ()
                {
                    Name = "largeStraight", Parameters = "40"
                },
            };

        // The yahtzee value scales as in Yacht: 50, 60, 70, and 80 for any other value, including
        // Twelve.
        if (numOfSidesOnDice == NumOfSidesOnDice.Six)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "yahtzee", Parameters = "50" });
        }
        else if (numOfSidesOnDice == NumOfSidesOnDice.Eight)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "yahtzee", Parameters = "60" });
        }
        else if (numOfSidesOnDice == NumOfSidesOnDice.Ten)
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "yahtzee", Parameters = "70" });
        }
        else
        {
            scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "yahtzee", Parameters = "80" });
        }
        
        // Choice is appended after the yahtzee row here, whereas the Yacht list starts with it.
        scorecardDefinitions.Add(new ScorecardEntryDefinition { Name = "choice", Parameters = string.Empty });
        
        return scorecardDefinitions;
    }

    private static ScorecardEntryDefinition MakeYahtzeeBonusScorecardDefinition(NumOfSidesOnDice numOfSidesOnDice)
    {
        // The starting value of 100 stays for any die size outside the four cases; otherwise the
        // switch gives 100, 120, 140 or 160.
        int bonusPoints = 100;

        switch (numOfSidesOnDice)
        {
            case NumOfSidesOnDice.Six:
                bonusPoints = 100;
                break;
            case NumOfSidesOnDice.Eight:
                bonusPoints = 120;
                break;
            case NumOfSidesOnDice.Ten:
                bonusPoints = 140;
                break;
            case NumOfSidesOnDice.Twelve:
                bonusPoints = 160;
                break;
        }
        // The amount is stored as a plain integer string, which ScoreSpecFactory reads back with
        // int.Parse.
        return new ScorecardEntryDefinition
            {
                Name = "yahtzeeBonus", Parameters = bonusPoints.ToString()
            };        
    }
}
