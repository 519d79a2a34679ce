/*
 * Stacks child controls one after another along Orientation, with Spacing between them. Layout
 * gives each child its requested size along the stacking axis and the full panel size across it,
 * advancing a cursor by each size plus the spacing. GetContentSize adds sizes along the axis,
 * takes the largest across it, and adds spacing once per gap. Input is passed to every child in
 * turn.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using MonoGame.Extended.Gui;
using Yaht3D.SharedGame.Framework;
using Yaht3D.SharedGame.UI.Core;
using Orientation = MonoGame.Extended.Gui.Orientation;

namespace Yaht3D.SharedGame.UI
{
    public class StackPanel : LayoutPanel
    {
        public Orientation Orientation { get; set; } = Orientation.Vertical;

        public int Spacing { get; set; } = 0;

        /// <summary>
        /// Sums each child's height and vertical margins, whatever the orientation, and leaves out
        /// Spacing.
        /// </summary>
        public int CalculatedHeight => Children.Sum(c => c.Height + c.Margin.Top + c.Margin.Bottom);

        protected override void OnHandleInput(InputState inputState)
        {
            foreach (var child in Children)
            {
                child.HandleInput(inputState);
            }
        }

        /// <summary>
        /// Example, vertical with spacing 10 and children of height 40 and 60 starting at Y 0: the
        /// first is placed at Y 0 with height 40, the second at Y 50 with height 60.
        /// </summary>
        protected override void Layout(IGuiContext context, Rectangle rectangle)
        {
            foreach (var child in Items)
            {
                var childRequestedSize = child.CalculateActualSize(context);
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        LayoutHelper.PlaceControl(context, child, rectangle.X, rectangle.Y, childRequestedSize.Width, rectangle.Height);
                        rectangle.X += childRequestedSize.Width + Spacing;
                        rectangle.Width -= childRequestedSize.Width;
                        break;
                    case Orientation.Vertical:
                        LayoutHelper.PlaceControl(context, child, rectangle.X, rectangle.Y, rectangle.Width, childRequestedSize.Height);
                        rectangle.Y += childRequestedSize.Height + Spacing;
                        rectangle.Height -= childRequestedSize.Height;
                        break;
                    default:
                        // Any orientation other than the two handled cases throws.
                        throw new InvalidOperationException($"Unexpected orientation {Orientation}");
                }
            }
        }

        public override Size GetContentSize(IGuiContext context)
        {
            int width = 0, height = 0;
            foreach (var child in Items)
            {
                var childSize = child.CalculateActualSize(context);
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        width += childSize.Width;
                        height = childSize.Height > height ? childSize.Height : height;
                        break;
                    case Orientation.Vertical:
                        width = childSize.Width > width ? childSize.Width : width;
                        height += childSize.Height;
                        break;
                    default:
                        throw new InvalidOperationException($"Unexpected orientation {Orientation}");
                }
            }

            // Example, vertical with spacing 10 and three children of widths 100, 80 and 120 and
            // heights 40, 60 and 20: the size is 120 wide by 140 tall. With no items, Max keeps
            // the spacing term at 0.
            width += Orientation == Orientation.Horizontal ? Math.Max(0, Items.Count - 1) * Spacing : 0;
            height += Orientation == Orientation.Vertical ? Math.Max(0, Items.Count - 1) * Spacing : 0;

            return new Size(width, height);
        }
    }
}
