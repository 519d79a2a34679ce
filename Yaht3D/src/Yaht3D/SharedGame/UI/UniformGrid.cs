/*
 * Lays its items out in equal cells, Columns to a row, HorizontalSpacing apart; rows share the
 * height equally. Measures as Columns of its widest item by as many rows of its tallest.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    public class UniformGrid : LayoutPanel
    {
        public int Columns { get; set; } = 1;
        public int HorizontalSpacing { get; set; }

        private int Rows => Math.Max(1, (Items.Count + Columns - 1) / Columns);

        protected override void Layout(IGuiContext context, Rectangle rectangle)
        {
            var cellWidth = (rectangle.Width - (Columns - 1) * HorizontalSpacing) / Columns;
            var cellHeight = rectangle.Height / Rows;
            for (var i = 0; i < Items.Count; i++)
            {
                LayoutHelper.PlaceControl(context, Items[i], rectangle.X + i % Columns * (cellWidth + HorizontalSpacing),
                    rectangle.Y + i / Columns * cellHeight, cellWidth, cellHeight);
            }
        }

        public override Size GetContentSize(IGuiContext context)
        {
            var sizes = Items.Select(i => i.CalculateActualSize(context)).ToList();
            if (sizes.Count == 0)
                return Size.Empty;

            return new Size(Columns * sizes.Max(s => s.Width) + (Columns - 1) * HorizontalSpacing, Rows * sizes.Max(s => s.Height));
        }
    }
}
