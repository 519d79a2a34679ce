/*
 * Records a dice roll as a list of frames and then plays it back one frame at a time. To record,
 * take a frame from the pool with NewFrame and append it with AddFrame, which also makes it
 * LastFrame; the AddXToLastFrame calls then fill that frame. If AddFrame has not been called yet,
 * those calls go to the previous frame or are dropped. NextFrame advances a playback index, and
 * Clear returns every frame to the pool and resets the index.
 */
using Galmeren.DiceRoller.Events;
using Galmeren.EntityComponentSystem;
using MonoGame.Extended.Collections;

namespace Galmeren.DiceRoller.Components;

public class DiceRollRecordingComponent : Component
{
    private const int bufferSize = 160;
    /// <summary>
    /// -1 means playback has not started; NextFrame increments first, so its first call returns
    /// frame 0.
    /// </summary>
    private int index = -1;

    private readonly List<DiceRollFrame> _frames = new();
    /// <summary>
    /// The reset action empties all three lists, so a frame that comes back from the pool starts
    /// empty.
    /// </summary>
    private Pool<DiceRollFrame> diceRollFramePool = new(() => new DiceRollFrame(), drf =>
        {
            drf.DiceTransforms.Clear();
            drf.DieCollisions.Clear();
            drf.FloorCollisions.Clear();
        },
        bufferSize);

    public void Clear()
    {
        foreach (var frame in _frames)
        {
            diceRollFramePool.Free(frame);
        }

        _frames?.Clear();
        index = -1;
    }

    public bool IsOnLastFrame => index == _frames?.Count - 1;

    /// <summary>
    /// True when more than bufferSize frames remain after the index; e.g. 200 frames at index -1
    /// gives 201 &gt; 160.
    /// </summary>
    public bool IsBufferSizeReached => _frames.Count - index > bufferSize;

    public DiceRollFrame NewFrame()
    {
        return diceRollFramePool.Obtain();
    }

    public void AddFrame(DiceRollFrame frame)
    {
        _frames?.Add(frame);

        LastFrame = frame;
    }

    public void AddDieTransformToLastFrame(DieTransformUpdatedEventArgs transform)
    {
        GetLastFrame()?.DiceTransforms.Add(transform);
    }

    public void AddDieCollisionToLastFrame(DieCollidedWithDieEventArgs args)
    {
        GetLastFrame()?.AddDieCollision(args);
    }

    public void AddFloorCollisionToLastFrame(DieCollidedWithFloorEventArgs args)
    {
        GetLastFrame()?.AddFloorCollision(args);
    }

    public DiceRollFrame NextFrame()
    {
        index++;
        if (_frames is not null && _frames.Count > 0 && index < _frames.Count)
        {
            return _frames[index];
        }

        // Undoing the increment keeps the index on the last frame, so further calls keep returning
        // null.
        index--;

        return null;
    }

    public DiceRollFrame LastFrame { get; set; }

    public DiceRollFrame GetLastFrame()
    {
        return LastFrame;
    }
}
