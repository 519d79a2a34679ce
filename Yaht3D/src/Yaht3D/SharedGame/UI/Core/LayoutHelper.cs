/*
 * Places a control inside a rectangle (relative to its parent) by its alignments. Stretch fills the
 * rectangle less the margin, within MinWidth/MaxWidth (centred when the limit leaves space); any
 * other alignment takes the control's measured size. The control is then flagged to lay out again.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;

namespace Yaht3D.SharedGame.UI.Core
{
    public static class LayoutHelper
    {
        public static void PlaceControl(IGuiContext context, Control control, float x, float y, float width, float height)
        {
            var desired = control.CalculateActualSize(context);
            var margin = control.Margin;

            var (left, actualWidth) = Align((int)x, (int)width, margin.Left, margin.Right, desired.Width,
                control.HorizontalAlignment == HorizontalAlignment.Stretch, control.HorizontalAlignment == HorizontalAlignment.Right,
                control.HorizontalAlignment == HorizontalAlignment.Centre, control.MinWidth, control.MaxWidth);
            var (top, actualHeight) = Align((int)y, (int)height, margin.Top, margin.Bottom, desired.Height,
                control.VerticalAlignment == VerticalAlignment.Stretch, control.VerticalAlignment == VerticalAlignment.Bottom,
                control.VerticalAlignment == VerticalAlignment.Centre, control.MinHeight, control.MaxHeight);

            control.Position = new Point(left, top);
            control.ActualSize = new Size(actualWidth, actualHeight);
            control.InvalidateMeasure();
        }

        /// <returns>The control's start (after its leading margin) and its size along one axis.</returns>
        private static (int Start, int Size) Align(int start, int available, int marginBefore, int marginAfter, int desired,
            bool stretch, bool end, bool centre, int min, int max)
        {
            if (stretch)
            {
                var room = available - marginBefore - marginAfter;
                var size = Math.Max(0, Math.Min(Math.Max(room, min), max));
                return (start + marginBefore + (room - size) / 2, size);
            }

            var offset = end ? available - desired : centre ? (available - desired) / 2 : 0;
            return (start + offset + marginBefore, Math.Max(0, desired - marginBefore - marginAfter));
        }
    }
}
