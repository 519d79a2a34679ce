/*
 * Shows a settings popup with music and sound on/off toggles, About Us and Contact Us links, and,
 * in some cases, a privacy settings link. Values flow both ways between ISettingsService and the
 * toggles. UpdateUiFromSettings seeds the toggles when content loads. UpdateSettingsFromUi writes
 * them back on each toggle change and again when the close button is pressed. The music change is
 * also published on the event aggregator.
 */
using System;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Prism.Events;
using Yaht3D.SharedGame.Events;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Services;
using Yaht3D.SharedGame.Services.Themes;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;
using Yaht3D.SharedGame.Utilities;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public class SettingsPopup : PopupScreen
	{
		private ISettingsService _settingsService;
		private IEventAggregator _eventAggregator;

		private MultiStateToggleButtonControl<bool> _musicToggleSwitch;
		private MultiStateToggleButtonControl<bool> _soundEffectsToggleSwitch;

		public SettingsPopup() : base(true, true)
		{
		}

		public override string ScreenName => "SettingsScreen";

		public override void LoadContent()
		{
			// Services are fetched before base.LoadContent so they are ready before any UI below
			// is built.
			_settingsService = ScreenManager.Game.Services.GetService<ISettingsService>();
			_eventAggregator = ScreenManager.Game.Services.GetService<IEventAggregator>();

			base.LoadContent();
			Popup.Title = "SETTINGS";
			Popup.Icon = _textureRegionService.GetX1TextureRegion("Icons/settings");

			var musicLabel = UiFactory.MakeSectionHeading(Content, "MUSIC");
			musicLabel.VerticalAlignment = VerticalAlignment.Centre;
			// Toggle states are bool values (false, true). The actual initial state is set later
			// by UpdateUiFromSettings.
			_musicToggleSwitch = UiFactory.MakeToggleSwitch(false, true, Content);
			_musicToggleSwitch.SetAttachedProperty("Row", 0);
			_musicToggleSwitch.HorizontalAlignment = HorizontalAlignment.Right;
			_musicToggleSwitch.CurrentStateChanged += (sender, args) => UpdateSettingsFromUi();

			// Each row is a one-row grid: the heading uses its default horizontal alignment and
			// the toggle is right-aligned in the same cell.
			var musicRow = new Grid();
			musicRow.RowDefinitions.Add(RowDefinition.CreateAutoRow());
			musicRow.Items.Add(musicLabel);
			musicRow.Items.Add(_musicToggleSwitch);

			var soundLabel = UiFactory.MakeSectionHeading(Content, "SOUND");
			soundLabel.VerticalAlignment = VerticalAlignment.Centre;
			_soundEffectsToggleSwitch = UiFactory.MakeToggleSwitch(false, true, Content);
			_soundEffectsToggleSwitch.HorizontalAlignment = HorizontalAlignment.Right;
			_soundEffectsToggleSwitch.CurrentStateChanged += (sender, args) => UpdateSettingsFromUi();

			var soundRow = new Grid();
			soundRow.RowDefinitions.Add(RowDefinition.CreateAutoRow());
			soundRow.Items.Add(soundLabel);
			soundRow.Items.Add(_soundEffectsToggleSwitch);

			var aboutUsButton = UiFactory.MakeHyperlinkButton(Content, "ABOUT US");
			aboutUsButton.HorizontalAlignment = HorizontalAlignment.Left;
			aboutUsButton.Margin = new Thickness(5, 0, 0, 0);
			aboutUsButton.Clicked += OnAboutUsButtonClicked;

			var contactUsButton = UiFactory.MakeHyperlinkButton(Content, "CONTACT US ");
			contactUsButton.HorizontalAlignment = HorizontalAlignment.Right;
			contactUsButton.Margin = new Thickness(0, 0, 5, 0);
			contactUsButton.Clicked += OnContactUsButtonClicked;

			// Two auto rows: About Us (left) and Contact Us (right) share row 0, and the privacy
			// button, when added, goes in row 1.
			var helpGrid = new Grid();
			helpGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Auto));
			helpGrid.RowDefinitions.Add(new RowDefinition(GridUnitType.Auto));
			helpGrid.Items.Add(aboutUsButton);
			helpGrid.Items.Add(contactUsButton);

			var iapService = ScreenManager.Game.Services.GetService<IIapService>();
			var gdprService = ScreenManager.Game.Services.GetService<IGdprConsentService>();

			// The privacy link appears only when the remove-ads item has not been purchased and
			// the consent service reports a form is available. If either check fails, row 1 of
			// helpGrid stays empty.
			if (!iapService.WasItemPurchased("yaht3d_remove_ads") && gdprService.IsConsentFormAvailable)
			{
				var privacySettingsButton = UiFactory.MakeHyperlinkButton(Content, "PRIVACY SETTINGS");
				privacySettingsButton.Margin = new Thickness(0, 10, 0, 0);
				privacySettingsButton.SetAttachedProperty("Row", 1);
				privacySettingsButton.HorizontalAlignment = HorizontalAlignment.Centre;
				privacySettingsButton.Clicked += OnPrivacySettingsButtonClicked;
				helpGrid.Items.Add(privacySettingsButton);
			}

			var stackPanel = new StackPanel();
			stackPanel.Spacing = 20;
			stackPanel.Items.Add(musicRow);
			stackPanel.Items.Add(soundRow);
			stackPanel.Items.Add(helpGrid);
			Popup.Content = stackPanel;
			// Runs after both toggles exist, because it dereferences them, and before
			// CreateUiManager.
			UpdateUiFromSettings();
			CreateUiManager(Popup);
		}

		private void OnClassicThemeButton_Clicked(object sender, EventArgs e)
		{
			_eventAggregator.GetEvent<ThemeChangingEvent>().Publish(ThemeType.Classic);
		}

		private void OnStandardThemeButton_Clicked(object sender, EventArgs e)
		{
			_eventAggregator.GetEvent<ThemeChangingEvent>().Publish(ThemeType.Standard);
		}

		private void OnAboutUsButtonClicked(object sender, EventArgs e)
		{
			AnalyticsHelper.TrackButtonClick(ScreenName, "AboutUs");
			var aboutScreen = new AboutScreen();
			_navigationService.AddScreen(aboutScreen);
		}

		private void OnContactUsButtonClicked(object sender, EventArgs e)
		{
			AnalyticsHelper.TrackButtonClick(ScreenName, "ContactUs");
			var popup = new FeedbackPopup();
			_navigationService.AddScreen(popup);
		}

		private void OnPrivacySettingsButtonClicked(object sender, EventArgs e)
		{
			var adService = ScreenManager.Game.Services.GetService<IAdvertManagerService>();
			// Calls Reset on the advert manager; no other work is done on this screen.
			adService.Reset();
		}

		protected override void OnPopupCloseButtonClicked(object sender, EventArgs e)
		{
			// Saves the toggle states before the base class handles the close.
			UpdateSettingsFromUi();
			base.OnPopupCloseButtonClicked(sender, e);
		}

		/// <summary>
		/// Updates the UI controls from the settings.
		/// </summary>
		private void UpdateUiFromSettings()
		{
			_musicToggleSwitch.SetState(_settingsService.IsMusicOn);
			_soundEffectsToggleSwitch.SetState(_settingsService.IsSoundEffectsOn);
		}

		/// <summary>
		/// Updates the settings from the current UI settings.
		/// </summary>
		private void UpdateSettingsFromUi()
		{
			// Reads CurrentState.Value from each toggle. Both settings are saved, but only the
			// music value is published as an event.
			_settingsService.IsMusicOn = _musicToggleSwitch.CurrentState.Value;
			_settingsService.IsSoundEffectsOn = _soundEffectsToggleSwitch.CurrentState.Value;
			_eventAggregator.GetEvent<IsMusicOnChangedEvent>().Publish(_musicToggleSwitch.CurrentState.Value);
		}
	}
}
