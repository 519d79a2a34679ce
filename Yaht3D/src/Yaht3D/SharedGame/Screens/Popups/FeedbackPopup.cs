/*
 * Shows a message popup inviting feedback; its button runs the base handling, then asks the game's
 * registered feedback service to send feedback.
 */
using System;
using Microsoft.Xna.Framework;
using Yaht3D.SharedGame.Services;

namespace Yaht3D.SharedGame.Screens.Popups;

public class FeedbackPopup : MessagePopup
{
    public FeedbackPopup()
    {
        Title = "FEEDBACK!";
        Icon = "Icons/feedback";
        ButtonText = "CONTACT US";
        Text = "WE'D LOVE TO HEAR ABOUT HOW WE COULD IMPROVE!";
    }

    public override string ScreenName => "Feedback";

    protected override void OnOkButtonClicked(object sender, EventArgs args)
    {
        base.OnOkButtonClicked(sender, args);
        // Any exception from resolving or calling the service is caught and replaced by an
        // ErrorPopup with fallback contact text, pushed through the navigation service.
        try
        {
            ScreenManager.Game.Services.GetService<ISendFeedbackService>().SendFeedback();
        }
        catch (Exception)
        {
            var errorPopup = new ErrorPopup();
            errorPopup.Text = "THERE WAS A PROBLEM STARTING THE EMAIL APP. PLEASE SEND YOUR FEEDBACK TO SUPPORT@GAMESTUDIO.EXAMPLE";
            _navigationService.AddScreen(errorPopup);
        }
    }
}
