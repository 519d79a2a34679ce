// Stands in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: only the members the
// game calls. A Bitmap is ARGB_8888 bytes with no row padding (RowBytes == Width * 4); nothing is drawn
// on a Canvas, so bitmaps stay transparent. Fonts are not loaded (no asset is read).
namespace Android.Graphics
{
    public readonly struct Color
    {
        public static Color Transparent => default;
    }

    public sealed class Typeface : Java.Lang.Object
    {
        private Typeface()
        {
        }

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface();
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        private readonly byte[] _pixels;

        private Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
            _pixels = new byte[RowBytes * height];
        }

        public int Width { get; }

        public int Height { get; }

        public int RowBytes => Width * 4;

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("width and height must be > 0");
            return new Bitmap(width, height);
        }

        public void CopyPixelsToBuffer(Java.Nio.Buffer dst) => ((Java.Nio.ByteBuffer)dst).Put(_pixels);

        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }
    }

    public sealed class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
        }
    }
}
