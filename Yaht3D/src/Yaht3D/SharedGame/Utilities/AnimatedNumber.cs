/*
 * A whole number that counts from 0 toward TargetNumber, one step every timePerNumberMilliseconds
 * of update time (0: it jumps straight to the target).
 */
namespace Yaht3D.SharedGame.Utilities;

public class AnimatedNumber
{
    private readonly int _timePerNumberMilliseconds;
    private float _elapsedMilliseconds;

    public AnimatedNumber(int timePerNumberMilliseconds)
    {
        _timePerNumberMilliseconds = timePerNumberMilliseconds;
    }

    public int TargetNumber { get; set; }

    public int CurrentNumber { get; private set; }

    public void Update(float dtSeconds)
    {
        if (_timePerNumberMilliseconds == 0)
        {
            CurrentNumber = TargetNumber;
            return;
        }

        _elapsedMilliseconds += dtSeconds * 1000;
        while (CurrentNumber != TargetNumber && _elapsedMilliseconds >= _timePerNumberMilliseconds)
        {
            _elapsedMilliseconds -= _timePerNumberMilliseconds;
            CurrentNumber += Math.Sign(TargetNumber - CurrentNumber);
        }

        if (CurrentNumber == TargetNumber)
            _elapsedMilliseconds = 0;
    }
}
