/*
 * Holds a GridUnitType and a double Value, both settable, as a small copyable value type.
 */
namespace Yaht3D.SharedGame.UI
{
    public struct GridLength
    {
        public GridLength(GridUnitType gridUnitType, double value)
        {
            GridUnitType = gridUnitType;
            Value = value;
        }

        public GridUnitType GridUnitType { get; set; }

        public double Value { get; set; }
    }
}
