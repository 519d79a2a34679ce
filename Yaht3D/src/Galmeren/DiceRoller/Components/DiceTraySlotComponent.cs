/*
 * Component for one dice tray slot. It holds the slot's user data, its transition state and any
 * pending action, and the source and target position and orientation for a die moving in or out.
 * It also holds a hit-test rectangle whose centre is the slot's screen position.
 */
using Galmeren.DiceRoller.DataModels;
using Galmeren.EntityComponentSystem;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.Components;

public class DiceTraySlotComponent : Component
{
    public int SlotIndex { get; set; }
    public DiceTraySlotAction? NextAction { get; set; }
    public DiceTrayTransitionState DiceTrayTransitionState { get; set; }
    public TransitionTracker TransitionTracker { get; set; }
    public object UserData { get; set; }
    public object OldUserData { get; set; }
    public float SlotTransitioningScalingFactor { get; set; }
    public float SlotScalingFactor { get; set; }
    public Quaternion SourceOrientation { get; set; }
    public Vector3 SourcePosition { get; set; }
    public Quaternion TargetOrientation { get; set; }
    public Vector3 TargetPosition { get; set; }
    public Vector3 WorldPositionOfSlot;

    /// <summary>
    /// A slot is empty only when its state is OnTable and it has no pending action; any other
    /// state, or a queued action, counts as filled.
    /// </summary>
    public bool IsFilled => DiceTrayTransitionState != DiceTrayTransitionState.OnTable || NextAction != null;

    public DiceTraySlotComponent()
    {
        // Each slot starts with its own tracker instance.
        TransitionTracker = new();
    }

    // Coordinates for mouse/touch position. Note that current touch is in virtual viewport space, so needs transforming 
    public Point ScreenCentrePos => HitTestRect.Center;
    public bool IsHeld { get; set; }
    public Rectangle HitTestRect { get; set; }
}
