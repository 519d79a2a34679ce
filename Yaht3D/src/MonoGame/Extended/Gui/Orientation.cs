/*
 * Horizontal or vertical layout direction for GUI elements.
 */
namespace MonoGame.Extended.Gui
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
