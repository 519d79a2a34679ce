/*
 * Turns one frame's InputState into events. It reports the back button or Escape, a new first
 * touch, each recognised touch gesture, and left-mouse press, release and drag, which it works out
 * by comparing the current and previous mouse states. Every event argument wraps the same
 * InputState, so a handler can mark a gesture, or all input, as handled for later consumers. The
 * events start with empty handlers, so raising them needs no subscribers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Yaht3D.SharedGame.Framework;

namespace Galmeren.DiceRoller.InputHandlers;

public class GameInputHandler
{
    public event EventHandler<EventArgs> BackButtonPressed = (a, b) => { };
    public event EventHandler<TouchEventArgs> NewTouchEvent = (a, b) => { };

    public event EventHandler<GestureEventArgs> TapEvent = (a, b) => { };

    public event EventHandler<GestureEventArgs> DoubleTapEvent = (a, b) => { };

    public event EventHandler<GestureEventArgs> FreeDragEvent = (a, b) => { };
    public event EventHandler<GestureEventArgs> DragCompleteEvent = (a, b) => { };
    public event EventHandler<GestureEventArgs> FlickEvent = (a, b) => { };
    public event EventHandler<GestureEventArgs> HoldEvent = (a, b) => { };
    public event EventHandler<EventArgs> NoTouchesEvent = (a, b) => { };
    public event EventHandler<GestureEventArgs> MouseLeftButtonDownEvent = (a, b) => { };
    public event EventHandler<GestureEventArgs> MouseLeftButtonUpEvent = (a, b) => { };
    public event EventHandler<GestureEventArgs> MouseLeftButtonFreeDragEvent = (a, b) => { };

    /// <summary>
    /// Events are raised in a fixed order: back, then touch, then gestures, then mouse.
    /// </summary>
    public void HandleInput(InputState input, PlayerIndex? controllingPlayer = null)
    {
        if (input == null)
            throw new ArgumentNullException(nameof(input));

        // The back event fires at most once per frame, even if both the gamepad Back button and
        // Escape are newly pressed.
        if (input.IsNewButtonPress(Buttons.Back, controllingPlayer, out PlayerIndex playerIndex) ||
            input.IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex))
        {
            BackButtonPressed.Invoke(this, EventArgs.Empty);
        }

        TouchCollection touches = input.TouchState;

        // Only the first touch is checked, and only in its Pressed state, so held or moving
        // touches and further fingers raise nothing here.
        if (touches.Count > 0)
        {
            TouchLocation touch = touches[0];

            if (touch.State == TouchLocationState.Pressed)
            {
                NewTouchEvent.Invoke(this, new TouchEventArgs(touches[0], input));
            }
        }

        // Other gesture types, such as pinch, are ignored; several gestures in one frame raise
        // several events in list order.
        foreach (var gesture in input.Gestures)
        {
            switch (gesture.GestureType)
            {
                case GestureType.Tap:
                    TapEvent.Invoke(this, new GestureEventArgs(gesture, input));
                    break;
                case GestureType.DoubleTap:
                    DoubleTapEvent.Invoke(this, new GestureEventArgs(gesture, input));
                    break;
                case GestureType.FreeDrag:
                    FreeDragEvent.Invoke(this, new GestureEventArgs(gesture, input));
                    break;
                case GestureType.DragComplete:
                    DragCompleteEvent.Invoke(this, new GestureEventArgs(gesture, input));
                    break;
                case GestureType.Flick:
                    FlickEvent.Invoke(this, new GestureEventArgs(gesture, input));
                    break;
                case GestureType.Hold:
                    HoldEvent.Invoke(this, new GestureEventArgs(gesture, input));
                    break;
            }
        }

        switch (input.CurrentMouseState.LeftButton)
        {
            case ButtonState.Released:
                // The button is released now but was pressed last frame, so it has just been let
                // go; a button that stays released raises nothing.
                if (input.LastMouseState.LeftButton == ButtonState.Pressed)
                {
                    // The sample carries only the cursor position, with type None, a zero
                    // timestamp and zero deltas.
                    var gestureSample = new GestureSample(
                        GestureType.None,
                        TimeSpan.Zero,
                        input.CurrentMouseState.Position.ToVector2(),
                        Vector2.Zero,
                        Vector2.Zero,
                        Vector2.Zero);
                    MouseLeftButtonUpEvent.Invoke(this, new GestureEventArgs(gestureSample, input));
                }
                break;
            case ButtonState.Pressed:
                
                // The press frame raises only the down event, even if the cursor also moved, so
                // drag events start from the following frame.
                if (input.LastMouseState.LeftButton == ButtonState.Released)
                {
                    var gestureSample = new GestureSample(
                        GestureType.None,
                        TimeSpan.Zero,
                        input.CurrentMouseState.Position.ToVector2(),
                        Vector2.Zero,
                        Vector2.Zero,
                        Vector2.Zero);
             
                    MouseLeftButtonDownEvent.Invoke(this, new GestureEventArgs(gestureSample, input));
                }
                else if(input.LastMouseState.Position != input.CurrentMouseState.Position)
                {
                    // The delta is the current position minus the last: moving from (100, 50) to
                    // (110, 45) gives (10, -5) in the sample's delta field.
                    var gestureSample = new GestureSample(
                        GestureType.None,
                        TimeSpan.Zero,
                        input.CurrentMouseState.Position.ToVector2(),
                        Vector2.Zero,
                       (input.CurrentMouseState.Position - input.LastMouseState.Position).ToVector2(),
                        Vector2.Zero);
             
                    MouseLeftButtonFreeDragEvent.Invoke(this, new GestureEventArgs(gestureSample, input));
                }
                break;
        }
    }
}
