/*
 * Shows help for the Yacht entry: five of the same number, scoring the value from GetSpecialScore.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class YachtHelpPopup : ScorecardHelpPopupBase
{
    public YachtHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "YachtHelpPopup";

    protected override Control GetContent()
    {
        var entryScore = GetSpecialScore();

        return MakePopupContent($"YACHT ({entryScore} POINTS)", fiveOfAKindHelpText, [ 4, 4, 4, 4, 4 ], entryScore);
    }
}
