/*
 * Shows help for the Small Straight entry with four dice in a row as its example and the score
 * from GetSpecialScore in the title.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class SmallStraightHelpPopup : ScorecardHelpPopupBase
{
    public SmallStraightHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "SmallStraightHelpPopup";

    protected override Control GetContent()
    {
        var entryScore = GetSpecialScore();

        return MakePopupContent($"SMALL STRAIGHT ({entryScore} PTS)", smallStraightText, [ 1, 2, 3, 4, 6 ], entryScore);
    }
}
