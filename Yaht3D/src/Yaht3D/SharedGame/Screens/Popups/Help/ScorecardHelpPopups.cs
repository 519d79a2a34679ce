/*
 * Help popups for scorecard entries, in two families that override GetContent from
 * ScorecardHelpPopupBase. Each straight popup fixes a start value, and its base turns that into a
 * title, a description, five consecutive example dice and the special score, which it passes to
 * MakePopupContent. Each singles popup supplies the face being counted and a table of example
 * rolls with one row per dice count. Its base picks the row that matches DiceDefinition.Count and
 * passes it to MakePopupContentForSingles. The concrete classes differ only in these values and in
 * ScreenName.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

/// <summary>
/// Start value 1 gives example dice 1, 2, 3, 4, 5 and the title "STRAIGHT 1 - 5".
/// </summary>
public class Straight1To5HelpPopup : StraightHelpPopupBase
{
    public Straight1To5HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(1, scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Straight1To5HelpPopup";
}

public class Straight2To6HelpPopup : StraightHelpPopupBase
{
    public Straight2To6HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(2, scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Straight2To6HelpPopup";
}

public class Straight3To7HelpPopup : StraightHelpPopupBase
{
    public Straight3To7HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(3, scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Straight3To7HelpPopup";
}

/// <summary>
/// Start value 4 gives example dice 4 through 8.
/// </summary>
public class Straight4To8HelpPopup : StraightHelpPopupBase
{
    public Straight4To8HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(4, scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Straight4To8HelpPopup";
}

public class Straight5To9HelpPopup : StraightHelpPopupBase
{
    public Straight5To9HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(5, scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Straight5To9HelpPopup";
}

public class Straight6To10HelpPopup : StraightHelpPopupBase
{
    public Straight6To10HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(6, scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Straight6To10HelpPopup";
}

public class Straight7To11HelpPopup : StraightHelpPopupBase
{
    public Straight7To11HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(7, scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Straight7To11HelpPopup";
}

/// <summary>
/// Start value 8 gives example dice 8, 9, 10, 11, 12 and the title "STRAIGHT 8 - 12".
/// </summary>
public class Straight8To12HelpPopup : StraightHelpPopupBase
{
    public Straight8To12HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(8, scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Straight8To12HelpPopup";
}

public abstract class StraightHelpPopupBase : ScorecardHelpPopupBase
{
    /// <summary>
    /// The lowest value of the straight, fixed by each subclass's constructor; the other four
    /// values are derived from it.
    /// </summary>
    private readonly int _startNumber;

    public StraightHelpPopupBase(int startNum, ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
        _startNumber = startNum;
    }

    protected override Control GetContent()
    {
        // The example always has exactly five values, whatever DiceDefinition.Count is.
        var desiredDice = new[] { _startNumber, _startNumber + 1, _startNumber + 2, _startNumber + 3, _startNumber + 4 };
        // For a start value of 3, the title reads "STRAIGHT 3 - 7" and the description reads "5 IN
        // A ROW STARTING WITH 3. (EXAMPLE BELOW)"; the score comes from the base class's
        // GetSpecialScore.
        return MakePopupContent(
            $"STRAIGHT {_startNumber} - {_startNumber + 4}",
            $"5 IN A ROW STARTING WITH {_startNumber}. (EXAMPLE BELOW)",
            desiredDice, 
            GetSpecialScore());
    }
}

public class SixesHelpPopup : SinglesHelpPopupBase
{
    /// <summary>
    /// Row i is the example roll for i + 1 dice; each row has at least one six and uses 4 and 3 as
    /// filler, and rows exist only for one to five dice.
    /// </summary>
    private static readonly int[][] _diceNumbersForEachDiceCount = new[]{
        new[] {  6},
        new[] {  6,  4},
        new[] {  6,  6,  4},
        new[] {  6,  6,  4,  3},
        new[] {  6,  6,  6,  4,  3},
    };

    public SixesHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, numberToCount: 6, _diceNumbersForEachDiceCount, scorecardEntry)
    {
    }

    public override string ScreenName => "SixesHelpPopup";
}

public class ThreesHelpPopup : SinglesHelpPopupBase
{
    /// <summary>
    /// Same layout as the sixes table, with 3 as the counted face and 4 and 1 as filler.
    /// </summary>
    private static readonly int[][] _diceNumbersForEachDiceCount = new[]{
        new[] {  3},
        new[] {  3,  4},
        new[] {  3,  3,  4},
        new[] {  3,  3,  4,  1},
        new[] {  3,  3,  3,  4,  1},
    };

    public ThreesHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, numberToCount: 3, _diceNumbersForEachDiceCount, scorecardEntry)
    {
    }

    public override string ScreenName => "ThreesHelpPopup";
}

public class TwosHelpPopup : SinglesHelpPopupBase
{
    private static readonly int[][] _diceNumbersForEachDiceCount = new[]{
        new[] {  2},
        new[] {  2,  4},
        new[] {  2,  2,  4},
        new[] {  2,  2,  4,  3},
        new[] {  2,  2,  2,  4,  3},
    };

    public TwosHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, numberToCount: 2, _diceNumbersForEachDiceCount, scorecardEntry)
    {
    }

    public override string ScreenName => "TwosHelpPopup";
}

public class TensHelpPopup : SinglesHelpPopupBase
{
    /// <summary>
    /// Same layout, with 10 as the counted face and 4 and 3 as filler; the five-dice row holds
    /// three tens.
    /// </summary>
    private static readonly int[][] _diceNumbersForEachDiceCount = new[]{
        new[] {  10},
        new[] {  10,  4},
        new[] {  10,  10,  4},
        new[] {  10,  10,  4,  3},
        new[] {  10,  10,  10,  4,  3},
    };

    public TensHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, numberToCount: 10, _diceNumbersForEachDiceCount, scorecardEntry)
    {
    }

    public override string ScreenName => "TensHelpPopup";
}
   
public class TwelvesHelpPopup : SinglesHelpPopupBase
{
    private static readonly int[][] _diceNumbersForEachDiceCount = new[]{
        new[] {  12},
        new[] {  12,  4},
        new[] {  12,  12,  4},
        new[] {  12,  12,  4,  3},
        new[] {  12,  12,  12,  4,  3},
    };

    public TwelvesHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, numberToCount: 12, _diceNumbersForEachDiceCount, scorecardEntry)
    {
    }

    public override string ScreenName => "TwelvesHelpPopup";
}

public abstract class SinglesHelpPopupBase : ScorecardHelpPopupBase
{
    private readonly int _numberToCount;
    /// <summary>
    /// Holds the static table of the concrete subclass, so all instances of one popup type share
    /// the same rows.
    /// </summary>
    private readonly int[][] _diceNumbersForEachDiceCount;

    public SinglesHelpPopupBase(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, int numberToCount, int[][] diceNumbersForEachDiceCount, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
        _numberToCount = numberToCount;
        _diceNumbersForEachDiceCount = diceNumbersForEachDiceCount;
    }

    protected override Control GetContent()
    {
        // The row is chosen by dice count minus one, so three dice select row 2, which for sixes
        // is {6, 6, 4}; only counts 1 to 5 have a row in the tables shown.
        var desiredDice = _diceNumbersForEachDiceCount[DiceDefinition.Count - 1];
        // The counted face is passed along with the example roll, so the shared content builder
        // knows which value the entry scores.
        return MakePopupContentForSingles(desiredDice, _numberToCount);
    }
}
