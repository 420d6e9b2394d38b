/*
 * Countdown from a whole number of seconds, where Step subtracts elapsed time until the remainder
 * reaches zero or below and then stops changing it. Reset restores the full duration, and a time
 * of zero or less counts as completed at once.
 */
namespace Game.Common.Helpers
{
  public class Timer
  {
    private float _currentTime;
    private float _totalTime;

    private float time
    {
      get { return _totalTime; }
      set
      {
        _totalTime = value;
        _currentTime = value;
      }
    }

    public Timer(int time)
    {
      this.time = time;
    }

    public void Step(float deltaTime)
    {
      if (IsCompleted)
      {
        return;
      }
      _currentTime -= deltaTime;
    }

    public void Reset()
    {
      _currentTime = time;
    }

    public bool IsCompleted {
      get { return _currentTime <= 0; }
    }
  }
}
