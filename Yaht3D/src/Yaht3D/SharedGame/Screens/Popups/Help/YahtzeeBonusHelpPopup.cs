/*
 * Shows help for the Yahtz bonus, scored for each further Yahtz once the Yahtz box holds points;
 * no example dice.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class YahtzeeBonusHelpPopup : ScorecardHelpPopupBase
{
    public YahtzeeBonusHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "YahtzeeBonusHelpPopup";

    protected override Control GetContent()
    {
        var bonusScore = GetSpecialScore(ScorecardDefinition.YahtzeeBonus);

        return MakePopupContent(
            $"YAHTZ BONUS ({bonusScore} POINTS)",
            "EVERY FURTHER YAHTZ SCORES THE BONUS ONCE THE YAHTZ BOX HOLDS POINTS.",
            null,
            0);
    }
}
