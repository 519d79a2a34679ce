/*
 * Maps a touch position to virtual coordinates with Resolution.ToVirtual, converting the float
 * vector to a Point. GetVirtualPosition then divides by the integer ScalingFactor, truncating, so
 * (301, 151) at factor 2 gives (150, 75).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Extensions;

public static class TouchLocationExtensions
{
    public static Point GetScaledVirtualPosition(this TouchLocation touchLocation)
    {
        return Resolution.ToVirtual(touchLocation.Position).ToPoint();
    }

    public static Point GetVirtualPosition(this TouchLocation touchLocation)
    {
        Point scaledVirtualPosition = touchLocation.GetScaledVirtualPosition();
        int x = scaledVirtualPosition.X / ResolutionHelper.ScalingFactor;
        int y = scaledVirtualPosition.Y / ResolutionHelper.ScalingFactor;
        return new Point(x, y);
    }
}
