/*
 * Shows help for Yacht's Full House entry, which scores the sum of the dice, with a fixed
 * five-dice example.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class YachtFullHouseHelpPopup : ScorecardHelpPopupBase
{
    public YachtFullHouseHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "YachtFullHouseHelpPopup";

    protected override Control GetContent()
    {
        int[] diceNumbers = [ 2, 2, 2, 6, 6 ];

        return MakePopupContent("FULL HOUSE", fullHouseHelpText, diceNumbers, diceNumbers.Sum());
    }
}
