/*
 * Shows help for the Three of a Kind entry, picking example dice sized to the current dice count
 * and passing them to the base class's Three of a Kind layout.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class ThreeOfAKindHelpPopup : ScorecardHelpPopupBase
{
    private static readonly int[][] _diceNumbersForEachDiceCount =
        [
            [ 3 ],
            [ 3, 3 ],
            [ 3, 3, 3 ],
            [ 3, 3, 3, 5 ],
            [ 3, 3, 3, 5, 1 ]
        ];

    public ThreeOfAKindHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "ThreeOfAKindHelpPopup";

    protected override Control GetContent()
    {
        return MakePopupContentForThreeOfAKind(_diceNumbersForEachDiceCount[DiceDefinition.Count - 1]);
    }
}
