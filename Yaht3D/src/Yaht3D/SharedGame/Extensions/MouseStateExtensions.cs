/*
 * Maps the mouse position from screen pixels to virtual coordinates with Resolution.ToVirtual.
 * GetVirtualPosition also divides by the integer ScalingFactor, truncating, so (301, 151) at
 * factor 2 gives (150, 75).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Extensions;

public static class MouseStateExtensions
{
    public static Point GetScaledVirtualPosition(this MouseState mouseState)
    {
        return Resolution.ToVirtual(mouseState.Position);
    }

    public static Point GetVirtualPosition(this MouseState mouseState)
    {
        Point scaledVirtualPosition = mouseState.GetScaledVirtualPosition();
        int x = scaledVirtualPosition.X / ResolutionHelper.ScalingFactor;
        int y = scaledVirtualPosition.Y / ResolutionHelper.ScalingFactor;
        return new Point(x, y);
    }
}
