/*
 * A number that moves smoothly from 0 toward TargetNumber at one unit per
 * timePerNumberMilliseconds of update time.
 */
namespace Yaht3D.SharedGame.Utilities;

public class AnimatedDouble
{
    private readonly int _timePerNumberMilliseconds;

    public AnimatedDouble(int timePerNumberMilliseconds)
    {
        _timePerNumberMilliseconds = timePerNumberMilliseconds;
    }

    public int TargetNumber { get; set; }

    public double CurrentNumber { get; private set; }

    public void Update(float dtSeconds)
    {
        var step = _timePerNumberMilliseconds == 0 ? double.MaxValue : dtSeconds * 1000.0 / _timePerNumberMilliseconds;
        var remaining = TargetNumber - CurrentNumber;
        CurrentNumber = Math.Abs(remaining) <= step ? TargetNumber : CurrentNumber + Math.Sign(remaining) * step;
    }
}
