/*
 * Advances a progress value between 0 and 1 by elapsed time over a transition length, and returns
 * whether the transition is still running.
 */
using System;
using Microsoft.Xna.Framework;

namespace Galmeren.DiceRoller.DataModels;

public class TransitionTracker
{
    public float Progress { get; set; }

    public bool UpdateTransition(float elapsedSeconds, TimeSpan totalTransitionTime, int direction = 1)
    {
        float deltaTransitionProgress;

        if (totalTransitionTime == TimeSpan.Zero)
        {
            deltaTransitionProgress = 1.0f;
        }
        else
        {
            deltaTransitionProgress =
                (float)(elapsedSeconds / totalTransitionTime.TotalSeconds);
        }

        // Update the progress counter
        Progress += deltaTransitionProgress * direction;

        // Stops only at the end the direction heads for. For example, 0.9 plus a step of 0.25
        // gives 1.15, which is clamped to 1 and returns false.
        if (direction < 0 && Progress <= 0 ||
            direction > 0 && Progress >= 1)
        {
            Progress = MathHelper.Clamp(Progress, 0, 1);
            return false;
        }

        return true;
    }
}
