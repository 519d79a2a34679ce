/*
 * Shows help for the upper section bonus: its parameters are "bonus,threshold"; no example dice.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class UpperBonusHelpPopup : ScorecardHelpPopupBase
{
    public UpperBonusHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "UpperBonusHelpPopup";

    protected override Control GetContent()
    {
        // The parameters are split on commas without trimming. "35,63" gives the title UPPER BONUS
        // (35 POINTS) and a threshold of 63. A value with no comma yields one part, and reading
        // parameters[1] then throws IndexOutOfRangeException.
        var parameters = ScorecardDefinition.UpperBonus.Parameters.Split(',');

        return MakePopupContent(
            $"UPPER BONUS ({parameters[0]} POINTS)",
            $"SCORE {parameters[1]} OR MORE IN THE UPPER SECTION TO GET THE BONUS.",
            null,
            0);
    }
}
