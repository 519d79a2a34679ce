/*
 * Arranges child controls into rows and columns. Each layout pass resolves track sizes in three
 * stages. First, Pixel tracks take their value clamped to their bounds. Next, Auto tracks take the
 * size of their largest measured child. Last, Star tracks share out whatever height or width
 * remains by weight. The results go into ActualHeight and ActualWidth. Each child's Row, Column
 * and span attached properties are then turned into a cell rectangle by summing those actual
 * sizes, and the child is placed in it. The stage order matters, because star sizing subtracts the
 * already-computed sizes of the other tracks. Measuring the grid itself counts only Pixel and Auto
 * tracks.
 */
using Microsoft.Xna.Framework;
using MonoGame.Extended;
using System;
using System.Collections.Generic;
using System.Linq;
using Yaht3D.SharedGame.UI.Core;

namespace Yaht3D.SharedGame.UI
{
    /// <summary>
    /// A grid with configurable column and row sizes.
    /// </summary>
    public class Grid : LayoutPanel
    {
        /// <summary>
        /// The attached property key for a child control to define which column it is placed in. <see cref="Grid"/> controls override this value based on the <see cref="RowDefinitions"/> and contents of the grid itself.
        /// </summary>
        public const string ColumnProperty = "Column";
        /// <summary>
        /// The attached property key for a child control to define which row it is placed in.  <see cref="Grid"/> controls override this value based on the <see cref="RowDefinitions"/> and contents of the grid itself.
        /// </summary>
        public const string RowProperty = "Row";
        /// <summary>
        /// The attached property key for a child control to define how many columns it spans
        /// </summary>
        public const string ColumnSpanProperty = "ColumnSpan";
        /// <summary>
        /// The attached prperty key for a child control to define how many rows it spans
        /// </summary>
        public const string RowSpanProperty = "RowSpan";

        /// <summary>
        /// The definitions for all rows in the grid
        /// </summary>
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();

        /// <summary>
        /// The definitions for all columns in the grid
        /// </summary>
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();

        /// <summary>
        /// Lays out the grid cells and child controls
        /// </summary>
        /// <param name="context"></param>
        /// <param name="rectangle"></param>
        protected override void Layout(IGuiContext context, Microsoft.Xna.Framework.Rectangle rectangle)
        {
            // Rows are only sized when some are defined; with none, every child's cell takes the
            // grid's full bounding height.
            if (RowDefinitions.Count > 0)
            {
                // set height for all fixed rows
                CalculateFixedRowSizes();

                // set height for all auto sized rows
                CalculateAutoRowSizes(context);

                // set height for all star rows
                CalculateStarRowSizes(rectangle);
            }
            // The same three stages run for columns, independently of rows; with no columns every
            // cell takes the full bounding width.
            if (ColumnDefinitions.Count > 0)
            {
                // set width for all fixed columns
                CalculateFixedColumnSizes();

                // set width for all auto sized columns
                CalculateAutoColumnSizes(context);

                // set width for all star columns
                CalculateStarColumnSizes(rectangle);
            }

            // loop through grid children and update them based on the column and row they are assigned to.
            foreach (var control in Items)
            {
                // A missing attached property falls back to row/column 0 and a span of 1. Because
                // of the `as int?` pattern, a stored value of any other type also falls back to
                // these defaults.
                var row = control.GetAttachedProperty(RowProperty) as int? ?? 0;
                var col = control.GetAttachedProperty(ColumnProperty) as int? ?? 0;
                var rowspan = control.GetAttachedProperty(RowSpanProperty) as int? ?? 1;
                var colspan = control.GetAttachedProperty(ColumnSpanProperty) as int? ?? 1;

                // Indices and spans that run past the last track are clamped when the rectangle is
                // built, so a child is never given a cell outside the defined tracks.
                var cellBounds = GetRectangleForCell(row, col, rowspan, colspan);

                // Cell coordinates start from the grid's own origin, since the rectangle Layout
                // receives begins at (0, 0).
                LayoutHelper.PlaceControl(context, control, cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height);
            }
        }

        /// <summary>
        /// Builds a child's cell by summing actual track sizes: offsets come from the tracks before
        /// it, size from the tracks it spans. For example, with row heights 50, 300 and 60, a child
        /// at row 1 with span 5 has its span clamped to 2. That gives top 50 and height 360.
        /// </summary>
        private Microsoft.Xna.Framework.Rectangle GetRectangleForCell(int row, int col, int rowSpan, int colSpan)
        {
            // A row index past the end moves the child into the last row, or into row 0 when there
            // are no rows.
            if (row >= RowDefinitions.Count)
            {
                row = Math.Max(0, RowDefinitions.Count - 1);
            }

            if (col >= ColumnDefinitions.Count)
            {
                col = Math.Max(0, ColumnDefinitions.Count - 1);
            }

            // A span that would run past the last row is shortened to end at the last row.
            if (row + rowSpan - 1 >= RowDefinitions.Count)
            {
                rowSpan = RowDefinitions.Count - row;
            }
            if (col + colSpan - 1 >= ColumnDefinitions.Count)
            {
                colSpan = ColumnDefinitions.Count - col;
            }

            // The top edge is the sum of the actual heights of every row above the child's row.
            double top = 0;
            for (int i = 0; i < row; i++)
                top += RowDefinitions[i].ActualHeight;

            double left = 0;
            for (int i = 0; i < col; i++)
                left += ColumnDefinitions[i].ActualWidth;

            double height = 0;
            // With no row definitions the whole grid height forms a single cell.
            if (RowDefinitions.Count > 0)
                for (int i = row; i < row + rowSpan; i++)
                    height += RowDefinitions[i].ActualHeight;
            else
                height = BoundingRectangle.Height;

            double width = 0;
            if (ColumnDefinitions.Count > 0)
                for (int i = col; i < col + colSpan; i++)
                    width += ColumnDefinitions[i].ActualWidth;
            else
                width = BoundingRectangle.Width;

            // Fractional pixel sums are truncated, not rounded, when they are turned into the
            // integer rectangle.
            return new Microsoft.Xna.Framework.Rectangle((int)left, (int)top, (int)width, (int)height);
        }

        /// <summary>
        /// Calculates the full size of the grid contents based on the number and size of rows, columns and the size of the child controls
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override Size GetContentSize(IGuiContext context)
        {
            // Star tracks are left out because they only share out leftover space and have no
            // natural size. A grid made only of star rows and columns therefore measures as 0 by
            // 0.
            var height = SumFixedRowSizes() + SumAutoRowSizes(context);

            return new Size(SumFixedColumnSizes() + SumAutoColumnSizes(context), height);
        }

        /// <summary>
        /// Adds up Pixel rows after clamping each to its MinHeight and MaxHeight, and truncates
        /// once at the end. For example, a 40-pixel row with MinHeight 50 contributes 50.
        /// </summary>
        private int SumFixedRowSizes()
        {
            double total = 0;
            foreach (var rd in RowDefinitions.Where(rd => rd.Height.GridUnitType == GridUnitType.Pixel))
            {
                double height = rd.Height.Value;
                height = Math.Max(rd.MinHeight, height);
                height = Math.Min(rd.MaxHeight, height);

                total += height;
            }

            return (int)total;
        }

        /// <summary>
        /// Uses the same sizing rule as CalculateAutoRowSizes, but adds the heights up instead of
        /// storing them. Each Auto row counts the tallest child whose Row equals its index. A child
        /// spanning several rows is measured only against its starting row.
        /// </summary>
        private int SumAutoRowSizes(IGuiContext context)
        {
            double total = 0;
            int rowIndex = 0;
            foreach (var rd in RowDefinitions)
            {
                if (rd.Height.GridUnitType == GridUnitType.Auto)
                {
                    int height = 0;
                    foreach (var child in Items)
                    {
                        // Unlike Layout's `as int?`, this unboxes directly, so a Row value that is
                        // present must be stored as an int. An absent value counts as row 0.
                        if ((int)(child.GetAttachedProperty(RowProperty) ?? 0) == rowIndex)
                        {
                            height = Math.Max(height, child.CalculateActualSize(context).Height);
                        }
                    }

                    height = Math.Max(rd.MinHeight, height);
                    height = Math.Min(rd.MaxHeight, height);
                    total += height;
                }
                rowIndex++;
            }
            return (int)total;
        }

        /// <summary>
        /// Adds up Pixel columns after clamping each to its MinWidth and MaxWidth.
        /// </summary>
        private int SumFixedColumnSizes()
        {
            double total = 0;
            foreach (var cd in ColumnDefinitions.Where(cd => cd.Width.GridUnitType == GridUnitType.Pixel))
            {
                double width = cd.Width.Value;
                width = Math.Max(cd.MinWidth, width);
                width = Math.Min(cd.MaxWidth, width);

                total += width;
            }

            return (int)total;
        }

        /// <summary>
        /// Adds up Auto columns, each as wide as its widest child, clamped to its bounds.
        /// </summary>
        private int SumAutoColumnSizes(IGuiContext context)
        {
            double total = 0;
            int columnIndex = 0;
            foreach (var cd in ColumnDefinitions)
            {
                if (cd.Width.GridUnitType == GridUnitType.Auto)
                {
                    int width = 0;
                    foreach (var child in Items)
                    {
                        if ((int)(child.GetAttachedProperty(ColumnProperty) ?? 0) == columnIndex)
                        {
                            width = Math.Max(width, child.CalculateActualSize(context).Width);
                        }
                    }

                    width = Math.Max(cd.MinWidth, width);
                    width = Math.Min(cd.MaxWidth, width);
                    total += width;
                }
                columnIndex++;
            }
            return (int)total;
        }

        #region Layout methods
        /// <summary>
        /// Stores each Pixel row's clamped value as its ActualHeight. Auto and Star rows are
        /// untouched in this stage.
        /// </summary>
        private void CalculateFixedRowSizes()
        {
            foreach (var rd in RowDefinitions.Where(rd => rd.Height.GridUnitType == GridUnitType.Pixel))
            {
                double height = rd.Height.Value;
                height = Math.Max(rd.MinHeight, height);
                height = Math.Min(rd.MaxHeight, height);

                rd.ActualHeight = height;
            }
        }

        /// <summary>
        /// Stores each Pixel column's clamped value as its ActualWidth.
        /// </summary>
        private void CalculateFixedColumnSizes()
        {
            foreach (var cd in ColumnDefinitions.Where(cd => cd.Width.GridUnitType == GridUnitType.Pixel))
            {
                double width = cd.Width.Value;
                width = Math.Max(cd.MinWidth, width);
                width = Math.Min(cd.MaxWidth, width);

                cd.ActualWidth = width;
            }
        }

        /// <summary>
        /// Gives each Auto row the height of its tallest child, measured with CalculateActualSize
        /// and then clamped. For example, children 20 and 35 tall with MaxHeight 30 give 30. A row
        /// with no children gets its MinHeight.
        /// </summary>
        private void CalculateAutoRowSizes(IGuiContext context)
        {
            int rowIndex = 0;
            foreach (var rd in RowDefinitions)
            {
                if (rd.Height.GridUnitType == GridUnitType.Auto)
                {
                    int height = 0;
                    foreach (var child in Items)
                    {
                        if ((int)(child.GetAttachedProperty(RowProperty) ?? 0) == rowIndex)
                        {
                            height = Math.Max(height, child.CalculateActualSize(context).Height);
                        }
                    }

                    height = Math.Max(rd.MinHeight, height);
                    height = Math.Min(rd.MaxHeight, height);

                    rd.ActualHeight = height;
                }
                rowIndex++;
            }
        }

        /// <summary>
        /// Gives each Auto column the width of its widest child whose Column matches, then clamps
        /// it.
        /// </summary>
        private void CalculateAutoColumnSizes(IGuiContext context)
        {
            int columnIndex = 0;
            foreach (var cd in ColumnDefinitions)
            {
                if (cd.Width.GridUnitType == GridUnitType.Auto)
                {
                    int width = 0;
                    foreach (var child in Items)
                    {
                        if ((int)(child.GetAttachedProperty(ColumnProperty) ?? 0) == columnIndex)
                        {
                            width = Math.Max(width, child.CalculateActualSize(context).Width);
                        }
                    }

                    width = Math.Max(cd.MinWidth, width);
                    width = Math.Min(cd.MaxWidth, width);

                    cd.ActualWidth = width;
                }
                columnIndex++;
            }
        }

        /// <summary>
        /// Splits the height left after Pixel and Auto rows among Star rows by weight, truncating
        /// each share. For example, height 400 with Auto rows of 50 and 60 leaves 290. Weights 1
        /// and 2 then get 96 and 193, and the last pixel stays unassigned.
        /// </summary>
        private void CalculateStarRowSizes(Microsoft.Xna.Framework.Rectangle rectangle)
        {
            // This subtracts ActualHeight of every non-star row, which is why fixed and auto
            // sizing must already have run.
            double totalFixedHeight = RowDefinitions.Where(rd => rd.Height.GridUnitType != GridUnitType.Star).Sum(rd => rd.ActualHeight);
            double availableHeight = rectangle.Height - totalFixedHeight;

            // When there are no Star rows this total is 0, but the loop below does not run, so no
            // division by it happens.
            double starValTotal = RowDefinitions.Where(rd => rd.Height.GridUnitType == GridUnitType.Star).Sum(rd => rd.Height.Value);

            foreach (var rd in RowDefinitions.Where(rd => rd.Height.GridUnitType == GridUnitType.Star))
            {
                rd.ActualHeight = (int)(rd.Height.Value * availableHeight / starValTotal);
            }
        }
        /// <summary>
        /// Splits the leftover width among Star columns by weight, then gives any truncation
        /// remainder to the last Star column. For example, width 100 over three weight-1 columns
        /// gives 33, 33 and 34.
        /// </summary>
        private void CalculateStarColumnSizes(Microsoft.Xna.Framework.Rectangle rectangle)
        {
            double totalFixedWidth = ColumnDefinitions.Where(cd => cd.Width.GridUnitType != GridUnitType.Star).Sum(cd => cd.ActualWidth);
            double availableWidth = rectangle.Width - totalFixedWidth;

            double starValTotal = ColumnDefinitions.Where(cd => cd.Width.GridUnitType == GridUnitType.Star).Sum(cd => cd.Width.Value);
            double tally = 0;

            foreach (var cd in ColumnDefinitions.Where(cd => cd.Width.GridUnitType == GridUnitType.Star))
            {
                cd.ActualWidth = (int)(cd.Width.Value * availableWidth / starValTotal);
                tally += cd.ActualWidth;
            }

            // The remainder makes Star columns fill the available width exactly. The Any check
            // guards Last, which throws when no Star column exists.
            if (tally < availableWidth)
            {
                if (ColumnDefinitions.Any(cd => cd.Width.GridUnitType == GridUnitType.Star))
                {
                    ColumnDefinitions.Last(cd => cd.Width.GridUnitType == GridUnitType.Star).ActualWidth += availableWidth - tally;
                }
            }
        }
        #endregion

        #region Attached Properties
        /// <summary>
        /// Returns the type of the given attached property
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override Type GetAttachedPropertyType(string propertyName)
        {
            // Names are compared case-insensitively, so "row" and "Row" both report Int32. All
            // other properties defer to the base class.
            if (string.Equals(ColumnProperty, propertyName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(RowProperty, propertyName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(ColumnSpanProperty, propertyName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(RowSpanProperty, propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return typeof(Int32);
            }
            return base.GetAttachedPropertyType(propertyName);
        }
        #endregion
    }
}
