using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galmeren.DiceRoller.Components;

/// <summary>
/// Describes the position, orientation, and view of a camera.
/// Includes a viewport but could be extended to draw into texture surfaces.
/// </summary>
public class CameraComponent : Component
{
    public Vector3 Position;
    public Vector3 LookingAt;
    public Vector3 Up;
    public Matrix ProjectionMatrix;
    public Matrix ViewMatrix;
    public Viewport Viewport { get; set; }
    public Vector2 ViewportPositionOffset { get; set; }
    public Viewport VirtualViewport { get; set; } = new(0, 360, 320, 60);
    public float Alpha { get; set; } = 1.0f;
}
