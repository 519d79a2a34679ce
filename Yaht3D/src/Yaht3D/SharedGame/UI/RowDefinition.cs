/*
 * Holds one grid row's requested size, its pixel bounds, and the slot where the Grid's layout pass
 * stores the computed pixel height. The Grid reads Height, MinHeight and MaxHeight when it sizes
 * rows. It then adds up the ActualHeight of earlier rows to find where each child's cell starts.
 * MinHeight and MaxHeight only clamp Pixel and Auto rows; Star rows take their share of leftover
 * height without them.
 */
namespace Yaht3D.SharedGame.UI
{
    /// <summary>
    /// The size, constraints and actual size of a row inside a <see cref="Grid"/>
    /// </summary>
    public class RowDefinition
    {
        /// <summary>
        /// Constructs a row definition
        /// </summary>
        /// <param name="gridUnitType"></param>
        /// <param name="value"></param>
        public RowDefinition(GridUnitType gridUnitType, double value = 1)
        {
            // Both parts are stored together as one GridLength. For example, (Pixel, 40) asks for
            // 40 pixels before the Min/Max clamp, and (Star, 2) asks for twice the share of a
            // (Star, 1) row. The value of an Auto row is never read by the Grid, which measures
            // the row's children instead.
            Height = new GridLength(gridUnitType, value);
        }

        /// <summary>
        /// Constructs an automatically-sized row. These are shrink-wrapped to their children in a grid, and can be overridden with <see cref="MinHeight"/> and <see cref="MaxHeight"/> properties.
        /// </summary>
        /// <returns></returns>
        public static RowDefinition CreateAutoRow() => new RowDefinition(GridUnitType.Auto, 0);

        /// <summary>
        /// The actual size in pixels. This is a runtime calculated value based on the <see cref="Height"/> of the row, the available size from the <see cref="Grid"/>, the contents of the <see cref="Grid"/> and the constraints in <see cref="MinHeight"/> and <see cref="MaxHeight"/>.
        /// 
        /// Values set in this property will be overwritten from within the layout and updated at <see cref="Control.Update(IGuiContext, float)"/> time.
        /// </summary>
        public double ActualHeight { get; set; }

        /// <summary>
        /// The desired height of the row, which is not an actual size in pixels. The <see cref="Grid"/> will attempt to fill this value to the extents of its own height and all other rows, and the resulting actual pixel calculation is stored in the <see cref="ActualHeight"/> property.
        /// </summary>
        public GridLength Height { get; set; }

        /// <summary>
        /// The maximum allowed height for this row. The default is <see cref="int.MaxValue"/>.
        /// </summary>
        public int MaxHeight { get; set; } = int.MaxValue;

        /// <summary>
        /// The minimum allowed height for this row. By default this is 0.
        /// </summary>
        public int MinHeight { get; set; }
    }
}
