/*
 * Waits for its fixed duration without drawing anything, because Update is empty and Play ignores
 * the duration passed to it.
 */
namespace CYVANO.FancyCameraTransitions.Transitions
{
  public class Interval : Transition
  {
    internal Interval(float duration) : base(null)
    {
      _durationSeconds = duration;
      _manualMode = false;
    }

    protected override void Update(ITransitionRender transitionRender)
    {
    }

    public override Transition Play(float duration)
    { 
      base.Play(_durationSeconds);
      return this;
    }
  }
}
