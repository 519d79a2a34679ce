/*
 * Fallback help popup for an entry without its own help, built from a title and a text only, with
 * no example dice or score.
 */
using Yaht3D.SharedGame.Models.GameSetup;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups.Help;

public class HelpMissingHelpPopup : ScorecardHelpPopupBase
{
    public HelpMissingHelpPopup(ScorecardDefinition scorecardDefinition, DiceDefinition diceDefinition, ScorecardEntry scorecardEntry)
        : base(scorecardDefinition, diceDefinition, scorecardEntry)
    {
    }

    public override string ScreenName => "HelpMissingHelpPopup";

    protected override Control GetContent()
    {
        // The entry name is upper-cased to match the all-caps title, so "Chance" shows as
        // "CHANCE".
        return MakePopupContent("HELP MISSING", "NO HELP AVAILABLE FOR " + ScorecardEntry.EntryName.ToUpper(), null, 0);
    }
}
