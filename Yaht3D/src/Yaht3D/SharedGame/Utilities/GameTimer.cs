/*
 * Countdown in seconds: Update reports true once the time runs out, and also before StartTimer is
 * called.
 */
namespace Yaht3D.SharedGame.Utilities;

public class GameTimer
{
    private float timeRemaining = 0;

    public bool Update(float dt)
    {
        timeRemaining -= dt;
        return timeRemaining <= 0;
    }

    public void StartTimer(float timeInSeconds)
    {
        timeRemaining = timeInSeconds;
    }
}
