/*
 * Defines one help-popup subclass for each of seven single-number scoring categories (ones, fours,
 * fives, sevens, eights, nines, elevens). Each subclass gets all of its behaviour from
 * SinglesHelpPopupBase. It passes the shared scorecard and dice definitions, the scorecard entry,
 * its target number and a fixed table of example dice values to the base constructor. It overrides
 * only ScreenName, so each popup can be told apart by name.
 */
using Galmeren.EntityComponentSystem;
using MonoGame.Extended;
using MonoGame.Extended.Input;
using MonoGame.Extended.ViewportAdapters;
using Yaht3D.SharedGame.Components;
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Systems;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens.Popups.Help
{
    public class EightsHelpPopup : SinglesHelpPopupBase
    {
        /// <summary>
        /// Five rows, where row k (0-based) holds k+1 dice values, as the field name suggests for
        /// one to five dice. The target 8 leads each row and repeats at most three times; 4 and 3
        /// are the non-matching values. For example, row 2 is {8, 8, 4}, so two of its three dice
        /// match the target.
        /// </summary>
        private static readonly int[][] _diceNumbersForEachDiceCount = new[]
        {
            new[] { 8 },
            new[] { 8, 4 },
            new[] { 8, 8, 4 },
            new[] { 8, 8, 4, 3 },
            new[] { 8, 8, 8, 4, 3 }
        };

        /// <summary>
        /// The literal 8 must match the values in the table above.
        /// </summary>
        public EightsHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry) : base(scorecardDefinition, diceDefinition, 8, _diceNumbersForEachDiceCount, scorecardEntry)
        { }

        public override string ScreenName => "EightsHelpPopup";
    }

    public class ElevensHelpPopup : SinglesHelpPopupBase
    {
        /// <summary>
        /// Same five-row layout as the other tables, with 11 as the target and 4 and 3 as
        /// non-matching values.
        /// </summary>
        private static readonly int[][] _diceNumbersForEachDiceCount = new[]
        {
            new[] { 11 },
            new[] { 11, 4 },
            new[] { 11, 11, 4 },
            new[] { 11, 11, 4, 3 },
            new[] { 11, 11, 11, 4, 3 }
        };

        public ElevensHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry) : base(scorecardDefinition, diceDefinition, 11, _diceNumbersForEachDiceCount, scorecardEntry)
        { }

        public override string ScreenName => "ElevensHelpPopup";
    }

    public class FivesHelpPopup : SinglesHelpPopupBase
    {
        /// <summary>
        /// Same layout, with 5 as the target; for example, row 4 is {5, 5, 5, 4, 3}.
        /// </summary>
        private static readonly int[][] _diceNumbersForEachDiceCount = new[]
        {
            new[] { 5 },
            new[] { 5, 4 },
            new[] { 5, 5, 4 },
            new[] { 5, 5, 4, 3 },
            new[] { 5, 5, 5, 4, 3 }
        };

        public FivesHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry) : base(scorecardDefinition, diceDefinition, 5, _diceNumbersForEachDiceCount, scorecardEntry)
        { }

        public override string ScreenName => "FivesHelpPopup";
    }

    public class FoursHelpPopup : SinglesHelpPopupBase
    {
        /// <summary>
        /// Here the second value is 1 rather than 4, as in the other tables. With 4 as the target,
        /// only the leading 4s in each row match it.
        /// </summary>
        private static readonly int[][] _diceNumbersForEachDiceCount = new[]
        {
            new[] { 4 },
            new[] { 4, 1 },
            new[] { 4, 4, 1 },
            new[] { 4, 4, 1, 3 },
            new[] { 4, 4, 4, 1, 3 }
        };

        public FoursHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry) : base(scorecardDefinition, diceDefinition, 4, _diceNumbersForEachDiceCount, scorecardEntry)
        { }

        public override string ScreenName => "FoursHelpPopup";
    }

    public class NinesHelpPopup : SinglesHelpPopupBase
    {
        /// <summary>
        /// Same layout, with 9 as the target and 4 and 3 as non-matching values.
        /// </summary>
        private static readonly int[][] _diceNumbersForEachDiceCount = new[]
        {
            new[] { 9 },
            new[] { 9, 4 },
            new[] { 9, 9, 4 },
            new[] { 9, 9, 4, 3 },
            new[] { 9, 9, 9, 4, 3 }
        };

        public NinesHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry) : base(scorecardDefinition, diceDefinition, 9, _diceNumbersForEachDiceCount, scorecardEntry)
        { }

        public override string ScreenName => "NinesHelpPopup";
    }

    public class OnesHelpPopup : SinglesHelpPopupBase
    {
        /// <summary>
        /// Same layout, with 1 as the target; here 4 and 3 are the non-matching values.
        /// </summary>
        private static readonly int[][] _diceNumbersForEachDiceCount = new[]
        {
            new[] { 1 },
            new[] { 1, 4 },
            new[] { 1, 1, 4 },
            new[] { 1, 1, 4, 3 },
            new[] { 1, 1, 1, 4, 3 }
        };

        public OnesHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry) : base(scorecardDefinition, diceDefinition, 1, _diceNumbersForEachDiceCount, scorecardEntry)
        { }

        public override string ScreenName => "OnesHelpPopup";
    }

    public class SevensHelpPopup : SinglesHelpPopupBase
    {
        /// <summary>
        /// Same layout, with 7 as the target and 4 and 3 as non-matching values.
        /// </summary>
        private static readonly int[][] _diceNumbersForEachDiceCount = new[]
        {
            new[] { 7 },
            new[] { 7, 4 },
            new[] { 7, 7, 4 },
            new[] { 7, 7, 4, 3 },
            new[] { 7, 7, 7, 4, 3 }
        };

        public SevensHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry) : base(scorecardDefinition, diceDefinition, 7, _diceNumbersForEachDiceCount, scorecardEntry)
        { }

        public override string ScreenName => "SevensHelpPopup";
    }
}
