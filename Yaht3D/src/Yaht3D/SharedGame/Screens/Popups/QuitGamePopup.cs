/*
 * Confirmation popup for quitting the current game, with its text and icon set in the constructor.
 * Confirming records an analytics button click before the base MessagePopup handles OK.
 */
using System;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public class QuitGamePopup : MessagePopup
	{
		public QuitGamePopup()
		{
			Title = "QUIT GAME";
			Icon = "Icons/home";
			Text = "ARE YOU SURE YOU WANT TO QUIT THIS GAME?";
			ButtonText = "FORFEIT";
		}

		public override string ScreenName => "QuitGamePopup";

		protected override void OnOkButtonClicked(object sender, EventArgs args)
		{
			AnalyticsHelper.TrackButtonClick(ScreenName, "Fortfeit");
			base.OnOkButtonClicked(sender, args);
		}
	}
}
