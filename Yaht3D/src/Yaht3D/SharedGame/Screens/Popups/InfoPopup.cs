/*
 * A MessagePopup that differs only by reporting the screen name "InfoPopup".
 */
using Yaht3D.SharedGame.Extensions;
using Yaht3D.SharedGame.UI;

namespace Yaht3D.SharedGame.Screens.Popups
{
    public class InfoPopup : MessagePopup
    {
        public override string ScreenName => "InfoPopup";
    }
}
