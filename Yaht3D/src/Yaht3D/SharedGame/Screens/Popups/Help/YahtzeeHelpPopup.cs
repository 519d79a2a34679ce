/*
 * Shows help for the Yahtz entry: five of the same number, scoring the value from GetSpecialScore.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class YahtzeeHelpPopup : ScorecardHelpPopupBase
{
    public YahtzeeHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "YahtzeeHelpPopup";

    protected override Control GetContent()
    {
        var entryScore = GetSpecialScore();

        return MakePopupContent($"YAHTZ ({entryScore} POINTS)", fiveOfAKindHelpText, [ 4, 4, 4, 4, 4 ], entryScore);
    }
}
