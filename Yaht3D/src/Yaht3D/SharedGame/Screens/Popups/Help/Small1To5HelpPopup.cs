/*
 * Shows help for the Small 1 to 5 entry with the dice 1 through 5 as its example and the score
 * from GetSpecialScore in the title.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class Small1To5HelpPopup : ScorecardHelpPopupBase
{
    public Small1To5HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Small1To5HelpPopup";

    protected override Control GetContent()
    {
        var entryScore = GetSpecialScore();

        return MakePopupContent($"SMALL 1 TO 5 ({entryScore} POINTS)", small1To5HelpText, [ 1, 2, 3, 4, 5 ], entryScore);
    }
}
