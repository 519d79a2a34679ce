/*
 * Shows help for the Full House entry with a fixed five-dice example and puts the score from
 * GetSpecialScore in the title.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class FullHouseHelpPopup : ScorecardHelpPopupBase
{
    public FullHouseHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "FullHouseHelpPopup";

    protected override Control GetContent()
    {
        // The same entryScore value appears in the title and is passed on to MakePopupContent.
        var entryScore = GetSpecialScore();

        return MakePopupContent(
            $"FULL HOUSE ({entryScore} POINTS)",
            fullHouseHelpText,
            [ 2, 2, 2, 6, 6 ],
            entryScore);
    }
}
