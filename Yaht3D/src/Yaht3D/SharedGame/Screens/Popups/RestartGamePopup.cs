/*
 * Confirmation popup for restarting the current game, set up like the quit popup but with a
 * refresh icon. Confirming records an analytics click under this screen's name, then runs the base
 * OK handling.
 */
using System;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public class RestartGamePopup : MessagePopup
	{
		public RestartGamePopup()
		{
			Title = "NEW GAME";
			Icon = "Icons/refresh";
			Text = "ARE YOU SURE YOU WANT TO RESTART THIS GAME?";
			ButtonText = "FORFEIT";
		}

		public override string ScreenName => "RestartGamePopup";

		protected override void OnOkButtonClicked(object sender, EventArgs args)
		{
			AnalyticsHelper.TrackButtonClick(ScreenName, "Fortfeit");
			base.OnOkButtonClicked(sender, args);
		}
	}
}
