/*
 * Chooses no bars, letterbox or pillarbox when fitting the viewport.
 */
namespace MonoGame.Extended.ViewportAdapters
{
    public enum BoxingMode
    {
        None = 0,
        Letterbox = 1,
        Pillarbox = 2,
    }
}
