/*
 * Saved form of a dice tray slot. It mirrors the slot component's fields but stores user data as
 * die id strings. It adds the scene id and the current scale matrix, world transform, position and
 * orientation.
 */
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.DataModels.SaveState;

public class DiceTraySlotSavedState
{
    public int SlotIndex { get; set; }
    public DiceTraySlotAction? NextAction { get; set; }
    public DiceTrayTransitionState DiceTrayTransitionState { get; set; }
    public TransitionTracker TransitionTracker { get; set; }
    public string UserData { get; set; } // Die Id
    public string OldUserData { get; set; } // Die Id
    public Quaternion SourceOrientation { get; set; }
    public Vector3 SourcePosition { get; set; }
    public Quaternion TargetOrientation { get; set; }
    public Vector3 TargetPosition { get; set; }
    public bool IsHeld { get; set; }
    public string SceneId { get; set; }
    public Matrix CurrentScaleMatrix { get; set; }
    public Matrix CurrentWorldTransform { get; set; }
    public Vector3 CurrentPosition { get; set; }
    public Quaternion CurrentOrientation { get; set; }
}
