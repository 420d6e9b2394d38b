/*
 * Runs its stored callback and then its own completion handlers on the first tick it receives.
 */
namespace CYVANO.FancyCameraTransitions.Transitions
{
  public class Callback : Transition
  {
    readonly FCTCallback _callback;

    protected internal Callback(FCTCallback callback) : base(null) { _callback = callback; }

    internal override void Tick(float scaledDeltaTime)
    {
      _callback();
      _onComplete();
    }
  }
}
