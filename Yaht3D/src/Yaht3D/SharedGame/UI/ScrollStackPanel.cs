/*
 * Stacks children top to bottom from the panel's own position, each placed below the previous
 * one's height plus scaled margins, with verticalOffset added to every Y. Fixed sizes and margins
 * are scaled by GetScaledValue, stretched sizes take the panel's full actual size minus margins,
 * and each child's DrawingRectangle is set from the result. Input is passed to every child.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.ResolutionIndependence;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
	public class ScrollStackPanel : LayoutPanel
	{
		float verticalOffset = 0;

		/// <summary>
		/// Forwards input to each child in order, whether or not it lies inside the panel.
		/// </summary>
		protected override void OnHandleInput(InputState inputState)
		{
			foreach (var child in Children)
			{
				child.HandleInput(inputState);
			}
		}

		protected override void Layout(
			IGuiContext context,
			Rectangle rectangle)
		{
			// Running height of the children laid out so far, relative to the panel's top.
			var currentY = 0;

			foreach (var child in Children)
			{
				child.ActualMargin = new Thickness
				{
					Left = child.Margin.Left.GetScaledValue(),
					Top = child.Margin.Top.GetScaledValue(),
					Right = child.Margin.Right.GetScaledValue(),
					Bottom = child.Margin.Bottom.GetScaledValue(),
				};

				switch (child.VerticalAlignment)
				{
					case VerticalAlignment.Top:
					case VerticalAlignment.Centre:
					case VerticalAlignment.Bottom:
						child.ActualHeight = child.Height.GetScaledValue();
						break;
					case VerticalAlignment.Stretch:
						// A stretched child takes the whole panel height minus its margins, not a
						// share of it, so it pushes every later child below the panel.
						child.ActualHeight = ActualHeight - child.ActualMargin.Top - child.ActualMargin.Bottom;
						break;
				}

				switch (child.HorizontalAlignment)
				{
					case HorizontalAlignment.Left:
					case HorizontalAlignment.Centre:
					case HorizontalAlignment.Right:
						child.ActualWidth = child.Width.GetScaledValue();
						break;
					case HorizontalAlignment.Stretch:
						child.ActualWidth = ActualWidth - child.ActualMargin.Left - child.ActualMargin.Right;
						break;
				}

				child.ActualSizeIncludingMargins = new Point(
					child.ActualWidth + child.ActualMargin.Left + child.ActualMargin.Right,
					child.ActualHeight + child.ActualMargin.Top + child.ActualMargin.Bottom);

				// Example: a child with top and bottom margins 5 and height 30 sits at panel Y +
				// 5, and currentY becomes 40, so the next child starts at panel Y + 40 plus its
				// own top margin.
				child.ActualYPos = currentY + ActualYPos + child.ActualMargin.Top + (int)verticalOffset;
				currentY += child.ActualSizeIncludingMargins.Y;

				switch (child.HorizontalAlignment)
				{
					case HorizontalAlignment.Left:
					case HorizontalAlignment.Stretch:
						child.ActualXPos = ActualXPos + child.ActualMargin.Left;
						break;
					case HorizontalAlignment.Centre:
						// Example: panel width 200, child width 100, margins 10 left and 0 right
						// gives X offset (200 - 100 + 10 - 0) / 2 = 55.
						child.ActualXPos = ActualXPos + (ActualWidth - child.ActualWidth + child.ActualMargin.Left - child.ActualMargin.Right) / 2;
						break;
					case HorizontalAlignment.Right:
						child.ActualXPos = ActualXPos + ActualWidth - child.ActualWidth - child.ActualMargin.Right;
						break;
				}

				child.DrawingRectangle = new Rectangle(
					child.ActualXPos,
					child.ActualYPos,
					child.ActualWidth,
					child.ActualHeight);
			}
		}

		/// <summary>
		/// Reports the declared Width and Height, not the summed size of the stacked children.
		/// </summary>
		public override Size GetContentSize(IGuiContext context)
		{
			return new Size(Width, Height);
		}
	}
}
