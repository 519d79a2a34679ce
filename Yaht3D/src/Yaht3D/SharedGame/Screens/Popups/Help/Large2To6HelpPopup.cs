/*
 * Shows help for the Large 2 to 6 entry with the fixed dice 2 through 6 as its example and the
 * score from GetSpecialScore in the title.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class Large2To6HelpPopup : ScorecardHelpPopupBase
{
    public Large2To6HelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "Large2To6HelpPopup";

    protected override Control GetContent()
    {
        // Reading entryScore once keeps the title and the score passed to MakePopupContent in step.
        var entryScore = GetSpecialScore();
        
        return MakePopupContent(
            $"LARGE 2 TO 6 ({entryScore} POINTS)",
            large2To6HelpText,
            [ 2, 3, 4, 5, 6 ],
            entryScore);
    }
}
