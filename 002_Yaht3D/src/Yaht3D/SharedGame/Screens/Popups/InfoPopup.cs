using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Controls;

namespace Yaht3D.SharedGame.Screens.Popups
{
    public class InfoPopup : MessagePopup
    {
        public override string ScreenName => "InfoPopup";
    }
}
