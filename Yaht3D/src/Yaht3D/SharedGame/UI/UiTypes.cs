/*
 * Small types of the game's UI: grid track units and attached property names, button bar
 * placements and buttons, and the roll button's rolls-left states.
 */
namespace Yaht3D.SharedGame.UI
{
    public enum GridUnitType { Auto, Pixel, Star }

    /// <summary>The attached property names Grid reads.</summary>
    public static class GridProperty
    {
        public const string Row = Grid.RowProperty;
        public const string Column = Grid.ColumnProperty;
        public const string RowSpan = Grid.RowSpanProperty;
        public const string ColumnSpan = Grid.ColumnSpanProperty;
    }

    public enum ButtonBarPlacement { Left, Centre, Right }

    [Flags]
    public enum BarButtons
    {
        Home = 1,
        Feedback = 2,
        Profile = 4,
        Settings = 8,
        Rules = 16,
        Refresh = 32
    }

    public enum RollButtonState { Zero = 0, One = 1, Two = 2, Three = 3 }
}
