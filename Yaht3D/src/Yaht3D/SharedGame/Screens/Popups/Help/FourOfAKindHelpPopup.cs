/*
 * Shows help for the Four of a Kind entry, picking example dice sized to the current dice count
 * and passing them to the base class's Four of a Kind layout.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class FourOfAKindHelpPopup : ScorecardHelpPopupBase
{
    /// <summary>
    /// Row n-1 serves n dice; with five dice, an odd 3 joins the four 4s.
    /// </summary>
    private static readonly int[][] _diceNumbersForEachDiceCount =
        [
            [ 4 ],
            [ 4, 4 ],
            [ 4, 4, 4 ],
            [ 4, 4, 4, 4 ],
            [ 4, 4, 4, 4, 3 ]
        ];

    public FourOfAKindHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "FourOfAKindHelpPopup";

    protected override Control GetContent()
    {
        var diceNumbersForEntry = _diceNumbersForEachDiceCount[DiceDefinition.Count - 1];
        return MakePopupContentForFourOfAKind(diceNumbersForEntry);
    }
}
