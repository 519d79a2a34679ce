/*
 * Builds a centred popup window as one control template: an optional title tab (icon plus label),
 * a content area, an optional close button and a row of bottom buttons. The constructor assembles
 * everything into a root grid with one fixed 247-pixel column and two auto-sized rows. The tab
 * sits in row 0. The content, the close button and the bottom-button panel all share row 1, so
 * margins place them on the content's edges. After construction, the public properties only
 * forward to the inner controls, and AddBottomButton appends buttons to the panel built here.
 */
using System;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.Resources;
using Yaht3D.SharedGame.Screens;
using Yaht3D.SharedGame.UI.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using MonoGame.Extended;
using MonoGame.Extended.BitmapFonts;
using MonoGame.Extended.Graphics;
using MonoGame.Extended.Gui;
using MonoGame.Extended.Gui.Controls;
using MonoGame.Extended.TextureAtlases;

namespace Yaht3D.SharedGame.UI
{
	public class PopupControl : CompositeControl
	{
		public event EventHandler CloseButtonClicked;
		
		private readonly ContentControl _contentControl;

		/// <summary>
		/// Kept so AddBottomButton can create buttons with the same content manager the constructor
		/// used.
		/// </summary>
		private ContentManager _contentManager;
        private StackPanel _bottomButtonsStackPanel;
        private readonly ImageControl _icon;
        private readonly Label _titleLabel;
        private readonly Grid _tab;

        public PopupControl(
			IResolutionAwareFonts resolutionAwareFonts, 
			ITextureRegionService textureRegionService,
			ContentManager contentManager,
			bool showCloseIcon = true,
			bool showTitle = true,
            Thickness? contentPadding = null)
        {
			// Stored before anything else so later calls to AddBottomButton have it.
			_contentManager = contentManager;
			HorizontalAlignment = HorizontalAlignment.Centre;
			VerticalAlignment = VerticalAlignment.Centre;

			_icon = new ImageControl();
			_icon.HorizontalAlignment = HorizontalAlignment.Centre;
			_icon.VerticalAlignment = VerticalAlignment.Centre;
			_icon.Margin = new Thickness(2, 0, 0, 0);

			var iconGrid = new Grid();
			iconGrid.SetAttachedProperty(GridProperty.Column, 0);
			iconGrid.Items.Add(_icon);

			_titleLabel = new Label();
			_titleLabel.Margin = new Thickness(0, 2, 0, 0);
			_titleLabel.Font = resolutionAwareFonts.LoadFont(StyleGuide.TabHeaderFont);
			_titleLabel.SetAttachedProperty(GridProperty.Column, 1);
			_titleLabel.VerticalAlignment = VerticalAlignment.Centre;

			// The tab's two columns total 44 + 142 = 186 pixels. Centred in the root's 247-pixel
			// column, the tab is narrower than the content below it.
			var iconColumn = new ColumnDefinition(GridUnitType.Pixel, 44);
			var titleColumn = new ColumnDefinition(GridUnitType.Pixel, 142);
			var tabRow = new RowDefinition(GridUnitType.Pixel, 45);
			
			_tab = new Grid();
			_tab.BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/9patch-popup-title-FIXED");
			_tab.SetAttachedProperty(GridProperty.Row, 0);
			_tab.RowDefinitions.Add(tabRow);
			_tab.ColumnDefinitions.AddRange(new []{ iconColumn, titleColumn });
			_tab.VerticalAlignment = VerticalAlignment.Stretch;
			_tab.HorizontalAlignment = HorizontalAlignment.Centre;

			_tab.Items.Add(iconGrid);
			_tab.Items.Add(_titleLabel);

			_contentControl = new ContentControl();
			_contentControl.SetAttachedProperty(GridProperty.Row, 1);
			_contentControl.HorizontalAlignment = HorizontalAlignment.Stretch;
			_contentControl.BackgroundRegion = textureRegionService.GetX1TextureRegion("UI/9patch-background-popup-FIXED");
			// Without an explicit padding, the content keeps 33 pixels left and right and 41 top
			// and bottom, leaving room for the tab edge and the hanging buttons.
			_contentControl.Padding = contentPadding ?? new Thickness(33, 41, 33, 41);

			var closeButton = UiFactory.MakePopupCloseButton(contentManager);
			closeButton.SetAttachedProperty(GridProperty.Row, 1);
			closeButton.HorizontalAlignment = HorizontalAlignment.Right;
			// Moves the button by about half its height so it straddles the content's top-right
			// corner. For example, a height of 44 gives 21, so the margin is (21, -21, -21, 21):
			// it shifts the button up and right by 21 pixels.
			var closeButtonBorderOffset = closeButton.Height / 2 - 1;
			closeButton.Margin = new Thickness(closeButtonBorderOffset, -closeButtonBorderOffset, -closeButtonBorderOffset, closeButtonBorderOffset);
			// Clicking only raises CloseButtonClicked. The popup does not hide or remove itself,
			// so a subscriber must close it.
			closeButton.Clicked += (sender, args) =>
			{
				CloseButtonClicked?.Invoke(this, EventArgs.Empty);
			};
			
			var popupButton = UiFactory.MakePopupCloseButton(contentManager);

			_bottomButtonsStackPanel = new StackPanel();
			_bottomButtonsStackPanel.Spacing = 4;
			_bottomButtonsStackPanel.Orientation = Orientation.Horizontal;
			_bottomButtonsStackPanel.VerticalAlignment = VerticalAlignment.Bottom;
			_bottomButtonsStackPanel.HorizontalAlignment = HorizontalAlignment.Centre;
			var halfButtonWidth = 22;
			// A top margin of 22 and a bottom margin of -22 push the bottom-aligned panel 22
			// pixels below the content edge, so the buttons hang partly outside the background.
			_bottomButtonsStackPanel.Margin = new Thickness(0, halfButtonWidth, 0, -halfButtonWidth);
			_bottomButtonsStackPanel.SetAttachedProperty(GridProperty.Row, 1);
		
			var tabRowDefinition = new RowDefinition(GridUnitType.Auto, 1);
			var contentRowDefinition = new RowDefinition(GridUnitType.Auto, 1);
			var columnDefinition = new ColumnDefinition(GridUnitType.Pixel, 247);
			var root = new Grid();
			root.HorizontalAlignment = HorizontalAlignment.Centre;
			root.VerticalAlignment = VerticalAlignment.Centre;

			root.RowDefinitions.AddRange(new[] { tabRowDefinition, contentRowDefinition });
			root.ColumnDefinitions.Add(columnDefinition);
			// When showTitle is false the tab is never added. Row 0 then stays empty, and Title,
			// Icon and TabColor still change the unattached controls with no visible effect.
			if (showTitle)
			{
				root.Items.Add(_tab);
			}
			root.Items.Add(_contentControl);
			root.Items.Add(_bottomButtonsStackPanel);
			if (showCloseIcon)
			{
				root.Items.Add(closeButton);
			}
			// Assigning the template last means the whole tree is complete before the composite
			// control uses it.
			Template = root;
		}

		/// <summary>
		/// Wraps a round icon button in the bottom-popup frame and adds that frame to the panel. It
		/// returns the inner button, not the frame, so callers subscribe to its Clicked event.
		/// Buttons appear left to right in call order, 4 pixels apart.
		/// </summary>
		public ButtonControl AddBottomButton(string iconName)
		{
			var button = UiFactory.MakeCirclePushButton(_contentManager, iconName);
			var popupButton = UiFactory.MakeBottomPopupButton(_contentManager, button);

			_bottomButtonsStackPanel.Items.Add(popupButton);
			return button;
		}

		/// <summary>
		/// Routes Content to the inner content control, so assigned content sits inside the padded
		/// popup background instead of replacing the template.
		/// </summary>
		public override object Content
		{
			get => _contentControl.Content;
			set => _contentControl.Content = value;
		}

		public TextureRegion2D Icon
		{
			get => _icon.BackgroundRegion;
			set => _icon.BackgroundRegion = value;
		}

		public Color IconColor
		{
			get => _icon.BackgroundColor;
			set => _icon.BackgroundColor = value;
		}

		public string Title 
		{
			// Returns null if the label's content was set to something that is not a string.
			get => _titleLabel.Content as string;
			set => _titleLabel.Content = value;
		}
		
		public Color TitleColor
		{
			get => _titleLabel.TextColor;
			set => _titleLabel.TextColor = value;
		}

		public Color TabColor
		{
			get => _tab.BackgroundColor;
			set => _tab.BackgroundColor = value;
		}

		public Color BackgroundColor
		{
			get => _contentControl.BackgroundColor;
			set => _contentControl.BackgroundColor = value;
		}
	}
}
