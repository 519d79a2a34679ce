/*
 * Builds a popup whose body is a wrapped message, plus a main button under it when ButtonText is
 * non-empty. Set Title, Icon, Text and ButtonText before LoadContent, which reads each of them
 * once. Changing them afterwards does not rebuild the popup. Clicking the button raises
 * ButtonClicked through the overridable OnOkButtonClicked.
 */
using System;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.Screens.Popups
{
	public abstract class MessagePopup : PopupScreen
	{
		public string Title { get; set; }
		public string Icon { get; set; }
		public string Text { get; set; }
		public string ButtonText { get; set; }

		public event EventHandler ButtonClicked;

		protected MessagePopup()
			: base(true, true, null)
		{
		}

		public override void LoadContent()
		{
			// This call must come first because the base creates Popup, which the following lines
			// fill in.
			base.LoadContent();

			Popup.Title = Title;
			// Icon is looked up by name in the x1 atlas, so it must name a region there.
			Popup.Icon = _textureRegionService.GetX1TextureRegion(Icon);

			var message = new MultilineLabel(PopupMaxLineWidth, Text)
			{
				Font = _resolutionAwareFonts.LoadFont(Resources.StyleGuide.PopupDescriptionFont),
			};
			_themeService.ApplyTheme(message, Services.Themes.StyleType.PopupDescription);

			var stackPanel = new StackPanel();
			stackPanel.Items.Add(message);

			if (!string.IsNullOrEmpty(ButtonText))
			{
				var okButton = UiFactory.MakeMainButton(Content, ButtonText);
				okButton.Clicked += OnOkButtonClicked;

				var buttonHolder = new Grid()
				{
					RowDefinitions =
					{
						RowDefinition.CreateAutoRow()
					},
					Margin = new Thickness(0, 27, 0, 0),
					Items =
					{
						okButton
					},
				};

				stackPanel.Items.Add(buttonHolder);
			}

			Popup.Content = stackPanel;

			CreateUiManager(Popup);
		}

		protected virtual void OnOkButtonClicked(object sender, EventArgs args)
		{
			ButtonClicked?.Invoke(this, EventArgs.Empty);
		}
	}
}
