/*
 * Lays its items out at their own sizes in rows of ItemsPerRow, from the padded top-left corner,
 * HorizontalSpacing and VerticalSpacing apart; each row is as tall as its tallest item.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class WrapGrid : LayoutPanel
    {
        public int ItemsPerRow { get; set; } = 1;
        public int HorizontalSpacing { get; set; }
        public int VerticalSpacing { get; set; }

        /// <summary>
        /// The rectangle passed in is not used. Items start at the padding offsets and keep their
        /// measured sizes, so rows never wrap to the available width.
        /// </summary>
        protected override void Layout(IGuiContext context, Rectangle rectangle)
        {
            Arrange(context, Padding.Left, Padding.Top, (control, x, y, size) => LayoutHelper.PlaceControl(context, control, x, y, size.Width, size.Height));
        }

        /// <summary>
        /// Measures by running the same arrangement from (0,0) and keeping the furthest right and
        /// bottom edges. With two items per row, 30×10 and 40×20, and spacing 5, the second item
        /// ends at x=75, giving a size of 75×20. Trailing spacing is never counted.
        /// </summary>
        public override Size GetContentSize(IGuiContext context)
        {
            var size = Size.Empty;
            Arrange(context, 0, 0, (control, x, y, itemSize) =>
                size = new Size(Math.Max(size.Width, x + itemSize.Width), Math.Max(size.Height, y + itemSize.Height)));
            return size;
        }

        /// <summary>
        /// Layout and measuring share this walk so their positions always agree; the callback
        /// decides what each placement does.
        /// </summary>
        private void Arrange(IGuiContext context, int left, int top, Action<Control, int, int, Size> place)
        {
            int x = left, y = top, rowHeight = 0;
            for (var i = 0; i < Items.Count; i++)
            {
                if (i > 0 && i % ItemsPerRow == 0)
                {
                    x = left;
                    // The next row starts below the tallest item of the row just finished, plus
                    // VerticalSpacing.
                    y += rowHeight + VerticalSpacing;
                    rowHeight = 0;
                }

                var size = Items[i].CalculateActualSize(context);
                place(Items[i], x, y, size);
                x += size.Width + HorizontalSpacing;
                rowHeight = Math.Max(rowHeight, size.Height);
            }
        }
    }
}
