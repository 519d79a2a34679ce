/*
 * Moves a float between StartValue and EndValue. Progress runs from 0 to 1 as UpdateTransition
 * adds elapsed time divided by Duration, and CurrentValue is recomputed each step through the
 * easing function given to the constructor. StartTransition resets Progress to 0. UpdateTransition
 * is then called every frame, and a negative direction runs the transition backward. The static
 * functions are curves with the (start, end, progress) shape the constructor expects.
 */
using System;
using Microsoft.Xna.Framework;

namespace Yaht3D.SharedGame.Utilities;

public class TransitionTracker
{
    /// <summary>
    /// Maps start value, end value and progress to the current value; called on every start and
    /// every update.
    /// </summary>
    private readonly Func<float,float,float,float> _func;

    public float Progress { get; set; } = 0.0f;

    public float InverseProgress => (1.0f - Progress);
    
    public float StartValue { get; set; }

    public float EndValue { get; set; }

    public float CurrentValue { get; set; }

    public TimeSpan Duration { get; set; }

    public TransitionTracker(Func<float, float, float, float> func)
    {
        _func = func;
    }

    public void StartTransition(float startValue, float endValue, TimeSpan? duration = null)
    {          
        Progress = 0;
        StartValue = startValue;
        EndValue = endValue;
        // Omitting the duration keeps the previous Duration.
        Duration = (duration ?? Duration);
        CurrentValue = _func(StartValue, EndValue, Progress);        
    }

    /// <summary>
    /// Continues from wherever CurrentValue is now and keeps Duration, so retargeting
    /// mid-transition does not jump.
    /// </summary>
    public void StartTransition(float endValue)
    {
        Progress = 0;
        StartValue = CurrentValue;
        EndValue = endValue;
        CurrentValue = _func(StartValue, EndValue, Progress);
    }
        
    public bool UpdateTransition(float elapsedSeconds, int direction = 1)
    {
        var stillTransitioning = true;

        // Once Progress sits at the end in the direction of travel, the method returns false and
        // changes nothing. With Duration 0.5 s and 0.25 s frames, Progress goes 0.5, then 1.0
        // (still true), and the following call returns false. Direction 0 passes neither test, so
        // it recomputes the value and returns true.
        if (direction < 0 && Progress <= 0.0f || direction > 0 && Progress >= 1.0f)
        {
            stillTransitioning = false;
        }
        else
        {
            float deltaProgress;
            if (Duration == TimeSpan.Zero)
            {
                // A zero duration finishes in a single update.
                deltaProgress = 1.0f;
            }
            else
            {
                deltaProgress = (float)(elapsedSeconds / Duration.TotalSeconds);
            }

            Progress += deltaProgress * direction;
            // Clamping stops the last frame's overshoot from carrying the value past either end.
            Progress = MathHelper.Clamp(Progress, 0.0f, 1.0f);
            CurrentValue = _func(StartValue, EndValue, Progress);
        }

        return stillTransitioning;
    }


    #region Functions

    /// <summary>
    /// Progress 0 gives the start value and 1 gives the end value. From 10 to 20 at 0.25: 20 +
    /// (−10)·0.75 = 12.5.
    /// </summary>
    public static float LinearFunc(float startValue, float endValue, float progress)
    {
        //point     =      end    +      start       - end    * (1 - progress)
        return endValue    + (startValue - endValue) * (1 - progress);
    }

    public static float CubicEaseOutFunc(float startValue, float endValue, float progress)
    {
        return ExecuteFunc(startValue, endValue, progress, CubicEaseOut);
    }

    public static float CubicEaseInOutFunc(float startValue, float endValue, float progress)
    {        
        return ExecuteFunc(startValue, endValue, progress, CubicEaseInOut);
    }

    public static float QuadraticEaseOutFunc(float startValue, float endValue, float progress)
    {
        return ExecuteFunc(startValue, endValue, progress, QuadraticEaseOut);
    }

    public static float BackEaseOutFunc(float startValue, float endValue, float progress)
    {
        return ExecuteFunc(startValue, endValue, progress, BackEaseOut);
    }

    /// <summary>
    /// Same blend as LinearFunc, but applied to the eased progress.
    /// </summary>
    private static float ExecuteFunc(float startValue, float endValue, float progress, Func<float, float> func)
    {
        // point     =  end    +  start       - end    * (1 - progress)
        return endValue + (startValue - endValue) * (1.0f - func(progress));
    }

    /// <summary>
    /// The easing equation takes the progress
    /// </summary>
    private static float Linear(float progress)
    {
        return progress;
    }

    private static float CubicEaseOut(float progress)
    {
        var p = progress - 1.0f;
        // Fast at first, slow at the end: progress 0.5 gives −0.125 + 1 = 0.875.
        return p * p * p + 1.0f;
    }

    public static float CubicEaseInOut(float p)
    {
        if (p < 0.5f)
        {
            // The first half rises slowly: 0.25 gives 0.0625. Both halves meet at 0.5, where f =
            // −1 gives 0.5.
            return 4.0f * p * p * p;
        }

        var f = 2.0f * p - 2.0f;
        return 0.5f * f * f * f + 1;
    }

    private static float QuadraticEaseOut(float p)
    {
        // Equals p·(2−p), so 0.5 gives 0.75.
        return -(p * (p - 2f));
    }

    /// <summary>
    /// Back interpolation eases out of the starting point a little before moving towards
    /// the end point.
    /// </summary>
    public static float BackEaseOut(float p)
    {
        var f = (1.0f - p);
        // At p=0, f=1 and the result is about 0. At p=0.5 it is 1 − (0.125 − 0.5) = 1.375, past
        // the end value, before returning to 1 at p=1.
        return (float)(1.0 - (f * f * f - f * System.Math.Sin(f * System.Math.PI)));
    }

    #endregion
}
