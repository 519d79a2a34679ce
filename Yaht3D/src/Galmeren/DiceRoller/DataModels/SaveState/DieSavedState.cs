/*
 * Saved die record with an id, type name, position, orientation and velocities in BEPU types, plus
 * active, scene, visibility, shadow and mass settings.
 */
using BEPUutilities;

namespace Galmeren.DiceRoller.DataModels.SaveState;

public class DieSavedState
{
    public string Id { get; set; }
    public string DieTypeName { get; set; }
    public Vector3 Position { get; set; }
    public Quaternion Orientation { get; set; }
    public Vector3 LinearVelocity { get; set; }
    public Vector3 AngularVelocity { get; set; }
    public bool IsActive { get; set; }
    public string SceneId { get; set; }
    public bool IsVisible { get; set; }
    public bool DrawShadow { get; set; }
    public float Mass { get; set; }
}
