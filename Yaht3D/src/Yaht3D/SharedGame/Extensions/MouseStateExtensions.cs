using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Extensions;

public static class MouseStateExtensions
{
    public static Point GetScaledVirtualPosition(this MouseState mouseState)
    {
        Point scaledScreenResolution = Resolution.ToVirtual(mouseState.Position); 
        return scaledScreenResolution;
    }

    public static Point GetVirtualPosition(this MouseState mouseState)
    {
        Point scaledScreenResolution = mouseState.GetScaledVirtualPosition();
        int x = scaledScreenResolution.X / ResolutionHelper.ScalingFactor;
        int y = scaledScreenResolution.Y / ResolutionHelper.ScalingFactor;
        Point virtualResolution = new Point(x, y);
        return virtualResolution;
    }
}
