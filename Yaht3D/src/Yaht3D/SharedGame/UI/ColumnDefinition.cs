/*
 * Holds one grid column's requested size, its pixel bounds, and the slot where the Grid's layout
 * pass stores the computed pixel width. The Grid adds up ActualWidth of earlier columns to find a
 * child's left edge. MinWidth and MaxWidth clamp only Pixel and Auto columns, not Star columns.
 */
namespace Yaht3D.SharedGame.UI
{
    /// <summary>
    /// The size, constraints and actual size of a column inside a <see cref="Grid"/>
    /// </summary>
    public class ColumnDefinition
    {
        /// <summary>
        /// Constructs a column definition
        /// </summary>
        /// <param name="gridUnitType"></param>
        /// <param name="value"></param>
        public ColumnDefinition(GridUnitType gridUnitType, double value = 1)
        {
            // For example, (Pixel, 120) asks for 120 pixels before clamping, and (Star, 1) beside
            // (Star, 3) gets a quarter of the leftover width. For Auto columns the value is
            // ignored.
            Width = new GridLength(gridUnitType, value);
        }

        /// <summary>
        /// The actual size in pixels. This is a runtime calculated value based on the <see cref="Width"/> of the column, the available size from the <see cref="Grid"/>, the contents of the <see cref="Grid"/> and the constraints in <see cref="MinWidth"/> and <see cref="MaxWidth"/>.
        /// 
        /// Values set in this property will be overwritten from within the layout and updated at <see cref="Control.Update(IGuiContext, float)"/> time.
        /// </summary>
        public double ActualWidth { get; set; }

        /// <summary>
        /// The desired width of the column, which is not an actual size in pixels. The <see cref="Grid"/> will attempt to fill this value to the extents of its own width and all other columns, and the resulting actual pixel calculation is stored in the <see cref="ActualWidth"/> property.
        /// </summary>
        public GridLength Width { get; set; }

        /// <summary>
        /// The maximum allowed width for this column. The default is <see cref="int.MaxValue"/>.
        /// </summary>
        public int MaxWidth { get; set; } = int.MaxValue;

        /// <summary>
        /// The minimum allowed width for this column. By default this is 0.
        /// </summary>
        public int MinWidth { get; set; }
    }
}
