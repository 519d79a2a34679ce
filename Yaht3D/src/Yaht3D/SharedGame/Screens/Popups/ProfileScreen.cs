/*
 * Profile popup with two tabs: a profile tab holding a name text box under a section heading, and
 * a stats tab whose content is plain two-line text. Both tabs are added before CreateUiManager
 * receives the popup.
 */
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public class ProfileScreen : MultiTabPopupScreen
	{
		private TextBox _yourNameTextBoxControl;

		public override string ScreenName => "ProfileScreen";

		public override void LoadContent()
		{
			base.LoadContent();

			Popup.AddTab("Icons/profile", "PROFILE", MakeProfileUi());
			Popup.AddTab("Icons/stats", "STATS", MakeStatsUi());

			CreateUiManager(Popup);
		}

		private object MakeProfileUi()
		{
			var changeYourNameHeading = UiFactory.MakeSectionHeading(Content, "CHANGE YOUR NAME");

			// The prompt service comes from the game's service container and is handed to the text
			// box factory.
			var textEntryPromptService = ScreenManager.Game.Services.GetService<PlatformAbstractions.ITextEntryPromptService>();
			_yourNameTextBoxControl = UiFactory.MakeTextBox(Content, textEntryPromptService);
			_yourNameTextBoxControl.PlaceholderText = "INSERT NAME";
			_yourNameTextBoxControl.Font = _resolutionAwareFonts.LoadFont(StyleGuide.TextBoxFont);
			_yourNameTextBoxControl.Height = 36;
			_themeService.ApplyTheme(_yourNameTextBoxControl, Services.Themes.StyleType.ProfilePopup_YourNameTextBox);
			_yourNameTextBoxControl.Margin = new MonoGame.Extended.Thickness(0, 8, 0, -8);

			var stackPanel = new StackPanel()
			{
				Margin = new MonoGame.Extended.Thickness(0, 0, 0, 8),
				Items =
				{
					changeYourNameHeading,
					_yourNameTextBoxControl
				}
			};

			return stackPanel;
		}

		private object MakeStatsUi()
		{
			// This tab receives a string rather than a control, since AddTab takes any object as
			// tab content.
			return "UNDER\nCONSTRUCTION";
		}
	}
}
