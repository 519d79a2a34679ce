/*
 * Shows help for the Large Straight entry with the same 2-to-6 example dice as Large 2 to 6, but
 * its own text and a title ending in PTS.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class LargeStraightHelpPopup : ScorecardHelpPopupBase
{
    public LargeStraightHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "LargeStraightHelpPopup";

    protected override Control GetContent()
    {
        // Reading entryScore once keeps the title and the value given to MakePopupContent in step.
        var entryScore = GetSpecialScore();
        
        return MakePopupContent(
            $"LARGE STRAIGHT ({entryScore} PTS)",
            largeStraightText,
            [ 2, 3, 4, 5, 6 ],
            entryScore);
    }
}
