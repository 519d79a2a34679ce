/*
 * Lays out a scorecard row horizontally: a square icon button at the left edge, then the score
 * buttons sharing the remaining width, less RightMargin, in equal integer-sized columns.
 * SetContent must run before measuring or layout, because both read IconButton and Buttons.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using System;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
	public class ScorecardEntryLayout : LayoutPanel
	{
		public ButtonControl IconButton { get; set; }
		public ButtonControl[] Buttons { get; set; }
		public int MaxButtonHeight { get; set; }
		public int RightMargin { get; set; } = 20;

		public void SetContent(ButtonControl iconButton, ButtonControl[] buttons)
		{
			IconButton = iconButton;
			Buttons = buttons;

			Items.Add(iconButton);

			for (var i = 0; i < buttons.Length; i++)
			{
				Items.Add(buttons[i]);
			}
		}

		public override Size GetContentSize(IGuiContext context)
		{
			// Reports only a height, the icon's texture height; width 0 leaves the width to the
			// parent.
			return new Size(0, IconButton.BackgroundRegion.Height);
		}

		protected override void Layout(IGuiContext context, Rectangle rectangle)
		{
			// Example: a 40 pixel row with MaxButtonHeight 36 gives min(36, 34) = 34, so the icon
			// is 34 by 34 and each score button 32 high.
			IconButton.Height = Math.Min(MaxButtonHeight, rectangle.Height - 6);
			IconButton.Width = IconButton.Height;

			var iconWidth = IconButton.Width;

			LayoutHelper.PlaceControl(context, IconButton, rectangle.X, rectangle.Y, iconWidth, rectangle.Height);

			// Integer division drops the remainder: 300 wide with a 34 icon and margin 20 gives
			// 246 / 3 = 82 per column; an empty Buttons array divides by zero.
			var actualColumnWidth = (rectangle.Width - iconWidth - RightMargin) / Buttons.Length;

			for (var i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].VerticalAlignment = VerticalAlignment.Centre;
				Buttons[i].Height = IconButton.Height - 2;

				var x = rectangle.X + IconButton.Width + (i * actualColumnWidth) + IconButton.Margin.Left + IconButton.Margin.Right;

				LayoutHelper.PlaceControl(context, Buttons[i], x, rectangle.Y, actualColumnWidth, rectangle.Height);
			}
		}
	}
}
