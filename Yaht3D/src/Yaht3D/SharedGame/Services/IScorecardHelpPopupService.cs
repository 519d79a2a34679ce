/*
 * Contract to show a help popup for one scorecard entry.
 */
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Services
{
    public interface IScorecardHelpPopupService
    {
        void ShowHelpPopup(ScorecardEntry scorecardEntry);
    }
}
