/*
 * Shows help for the Two of a Kind entry, picking example dice sized to the current dice count
 * and passing them to the base class's Two of a Kind layout.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class TwoOfAKindHelpPopup : ScorecardHelpPopupBase
{
    private static readonly int[][] _diceNumbersForEachDiceCount =
        [
            [ 5 ],
            [ 5, 5 ],
            [ 5, 5, 2 ],
            [ 5, 5, 2, 1 ],
            [ 5, 5, 2, 1, 6 ]
        ];

    public TwoOfAKindHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "TwoOfAKindHelpPopup";

    protected override Control GetContent()
    {
        return MakePopupContentForTwoOfAKind(_diceNumbersForEachDiceCount[DiceDefinition.Count - 1]);
    }
}
