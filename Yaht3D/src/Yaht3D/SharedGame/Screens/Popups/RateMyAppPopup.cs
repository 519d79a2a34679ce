/*
 * Builds a rating prompt popup that shows two caller-supplied text lines, a main rate button and a
 * decline link. LoadContent fills in the Popup, then hands it to CreateUiManager. Each button logs
 * a click through AnalyticsHelper before acting. Rating goes through the IRateMyAppService taken
 * from the game's services, then closes the screen. Declining closes the screen through the
 * navigation service.
 */
using MonoGame.Extended;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public class RateMyAppPopup : PopupScreen
	{
		private readonly string _textLine1;
		private readonly string _textLine2;
		/// <summary>
		/// The two lines are only stored here and are laid out in LoadContent.
		/// </summary>
		public RateMyAppPopup(string textLine1, string textLine2) : base(true, true)
		{
			_textLine1 = textLine1;
			_textLine2 = textLine2;
		}

		public override string ScreenName => "RateMyAppPopup";

		public override void LoadContent()
		{
			// Runs first, because the Popup, Content and services used below are accessed only
			// after it.
			base.LoadContent();
			Popup.Title = "RATE US";
			Popup.Icon = _textureRegionService.GetX1TextureRegion("Icons/star");
			var label = new MultilineLabel(PopupMaxLineWidth, _textLine1)
			{
				LineHeightModifier = -2,
				Font = Content.Load<MonoGame.Extended.BitmapFonts.BitmapFont>(StyleGuide.PopupDescriptionFont)
			};
			// Both labels get the same font, line-height tweak and PopupDescription theme. The
			// second one also gets an 8-unit top margin to separate the paragraphs.
			_themeService.ApplyTheme(label, StyleType.PopupDescription);

			var label2 = new MultilineLabel(PopupMaxLineWidth, _textLine2)
			{
				LineHeightModifier = -2,
				Font = Content.Load<MonoGame.Extended.BitmapFonts.BitmapFont>(StyleGuide.PopupDescriptionFont)
			};
			_themeService.ApplyTheme(label2, StyleType.PopupDescription);
			label2.Margin = new Thickness(0, 8, 0, 0);

			var rateUsButton = UiFactory.MakeMainButton(Content, "RATE 5 STARS");
			rateUsButton.Clicked += (sender, args) => OnRateUsButtonClicked();

			// The main button sits inside its own stack so its 18-unit top margin applies to the
			// wrapper.
			var buttonStack = new StackPanel();
			buttonStack.Items.Add(rateUsButton);
			buttonStack.Margin = new Thickness(0, 18, 0, 0);

			var noThanksButton = UiFactory.MakeHyperlinkButton(Content, "NO THANKS");
			noThanksButton.HorizontalAlignment = HorizontalAlignment.Centre;
			noThanksButton.Margin = new Thickness(0, 15, 0, 0);
			noThanksButton.Clicked += (sender, args) => NoThanksButtonClicked();

			var stackPanel = new StackPanel();
			stackPanel.Items.Add(label);
			stackPanel.Items.Add(label2);
			stackPanel.Items.Add(buttonStack);
			stackPanel.Items.Add(noThanksButton);
			Popup.Content = stackPanel;

			// Called last, after Popup.Content is fully assembled.
			CreateUiManager(Popup);
		}

		private void OnRateUsButtonClicked()
		{
			AnalyticsHelper.TrackButtonClick(ScreenName, "Rate5Stars");
			// The service is looked up at click time instead of being cached in LoadContent.
			var rateMyAppService = ScreenManager.Game.Services.GetService<IRateMyAppService>();
			rateMyAppService.RateAppInStore();
			ExitScreen();
		}

		private void NoThanksButtonClicked()
		{
			AnalyticsHelper.TrackButtonClick(ScreenName, "NoThanks");
			_navigationService.ExitScreen(this);
		}
	}
}
