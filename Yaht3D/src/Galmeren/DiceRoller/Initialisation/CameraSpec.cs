/*
 * Camera settings handed to CameraFactory during setup: viewport, position, look-at point, up
 * vector, field-of-view denominator and clip-plane distances.
 */
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Initialisation;

public class CameraSpec
{
    public ViewportSpec Viewport { get; set; }
    public Vector3 Position { get; set; } 
    public Vector3 LookingAt { get; set; } 
    public Vector3 Up { get; set; } 
    public float FieldOfViewDenominator { get; set;} 
    public float NearPlaneDistance { get; set; } 
    public float FarPlaneDistance { get; set; } 
}
