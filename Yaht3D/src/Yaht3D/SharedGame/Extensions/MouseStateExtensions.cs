using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Yaht3D.SharedGame.ResolutionIndependence;

namespace Yaht3D.SharedGame.Extensions;

public static class MouseStateExtensions
{
    public static Point GetScaledVirtualPosition(this MouseState mouseState)
    {
        Point scaledVirtualPosition = Resolution.ToVirtual(mouseState.Position); 
        return scaledVirtualPosition;
    }

    public static Point GetVirtualPosition(this MouseState mouseState)
    {
        Point scaledVirtualPosition = mouseState.GetScaledVirtualPosition();
        int x = scaledVirtualPosition.X / ResolutionHelper.ScalingFactor;
        int y = scaledVirtualPosition.Y / ResolutionHelper.ScalingFactor;
        Point virtualPosition = new Point(x, y);
        return virtualPosition;
    }
}
