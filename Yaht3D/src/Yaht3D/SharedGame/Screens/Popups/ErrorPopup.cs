/*
 * Message popup preset with a WHOOPS title and error icon; callers set Text.
 */
namespace Yaht3D.SharedGame.Screens.Popups;

public class ErrorPopup : MessagePopup
{

    public ErrorPopup()
    {
        Title = "WHOOPS";
        Icon = "Icons/loser";
    }

    public override string ScreenName => "ErrorPopup";
}
