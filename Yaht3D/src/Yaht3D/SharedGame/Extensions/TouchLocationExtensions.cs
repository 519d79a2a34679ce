using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Extensions;

public static class TouchLocationExtensions
{
    public static Point GetScaledVirtualPosition(this TouchLocation touchLocation)
    {
        Point scaledScreenResolution = Resolution.ToVirtual(touchLocation.Position).ToPoint();
        return scaledScreenResolution;
    }

    public static Point GetVirtualPosition(this TouchLocation touchLocation)
    {
        Point scaledScreenResolution = touchLocation.GetScaledVirtualPosition();
        int x = scaledScreenResolution.X / ResolutionHelper.ScalingFactor;
        int y = scaledScreenResolution.Y / ResolutionHelper.ScalingFactor;
        Point virtualResolution = new Point(x, y);
        return virtualResolution;
    }
}
