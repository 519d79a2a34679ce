// Stand-in for MonoGame.Extended's value types (Size, Size2, RectangleF, Point2, Thickness, Range<T>, HslColor):
// only the members the game calls, compiled into the game assembly.
using Microsoft.Xna.Framework;

namespace MonoGame.Extended
{
    public record struct Size(int Width, int Height)
    {
        public static Size Empty => default;

        public static implicit operator Size(Point point) => new(point.X, point.Y);
    }

    public record struct Size2(float Width, float Height)
    {
        public static Size2 Empty => default;
    }

    public record struct Point2(float X, float Y)
    {
        public static Point2 Zero => default;

        public static implicit operator Vector2(Point2 point) => new(point.X, point.Y);
    }

    public record struct RectangleF(float X, float Y, float Width, float Height)
    {
        public float Left => X;
        public float Right => X + Width;
    }

    public record struct Thickness(int Left, int Top, int Right, int Bottom)
    {
        public Thickness(int all) : this(all, all, all, all) { }

        public int Width => Left + Right;
        public int Height => Top + Bottom;
    }

    /// <summary>
    /// Min above Max is accepted here, while MonoGame.Extended's Range&lt;T&gt; throws an
    /// ArgumentException for it.
    /// </summary>
    public readonly record struct Range<T>(T Min, T Max)
    {
        public static implicit operator Range<T>(T value) => new(value, value);
    }

    /// <summary>Hue in degrees (0..360), saturation and lightness 0..1.</summary>
    public readonly record struct HslColor(float H, float S, float L)
    {
        public static HslColor FromRgb(Color color)
        {
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            var l = (max + min) / 2;
            var d = max - min;
            if (d == 0)
                return new HslColor(0, 0, l);

            var s = l > 0.5f ? d / (2 - max - min) : d / (max + min);
            float h;
            if (max == r) h = (g - b) / d + (g < b ? 6 : 0);
            else if (max == g) h = (b - r) / d + 2;
            else h = (r - g) / d + 4;
            return new HslColor(h * 60, s, l);
        }

        public Color ToRgb()
        {
            var c = (1 - Math.Abs(2 * L - 1)) * S;
            var hue = ((H % 360) + 360) % 360 / 60;
            var x = c * (1 - Math.Abs(hue % 2 - 1));
            var m = L - c / 2;
            var (r, g, b) = (int)hue switch
            {
                0 => (c, x, 0f),
                1 => (x, c, 0f),
                2 => (0f, c, x),
                3 => (0f, x, c),
                4 => (x, 0f, c),
                _ => (c, 0f, x)
            };
            return new Color(r + m, g + m, b + m);
        }
    }
}
