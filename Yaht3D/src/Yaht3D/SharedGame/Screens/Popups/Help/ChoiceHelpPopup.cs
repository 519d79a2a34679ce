/*
 * Shows help for the Choice entry, picking example dice that fit the current dice count and
 * passing them to the base class's Choice layout.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class ChoiceHelpPopup : ScorecardHelpPopupBase
{
    /// <summary>
    /// Row n-1 serves n dice and each row extends the one before, so three dice pick [2, 1, 6].
    /// </summary>
    private static readonly int[][] _diceNumbersForEachDiceCount =
        [
            [ 2 ],
            [ 2, 1 ],
            [ 2, 1, 6 ],
            [ 2, 1, 6, 3 ],
            [ 2, 1, 6, 3, 3 ]
        ];

    public ChoiceHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "ChoiceHelpPopup";

    protected override Control GetContent()
    {
        var diceNumbersForEntry = _diceNumbersForEachDiceCount[DiceDefinition.Count - 1];
        return MakePopupContentForChoice(diceNumbersForEntry);
    }
}
