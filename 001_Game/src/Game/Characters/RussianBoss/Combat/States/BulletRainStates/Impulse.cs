/*
 * Boss state that plays the "Impulse" clip when entered. When that clip ends, it tells the
 * BulletRainConnector the impulse is done and raises a strong-step event at the boss position. The
 * finish listener is registered once, during Configure, and hears every clip the animator
 * finishes, so each callback is filtered first. Both the connector and the events dependency must
 * be configured before the clip can finish.
 */
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;

namespace Game.Characters.RussianBoss.Combat.States.BulletRainStates
{
    public class Impulse : State,
        IConfigurable<IClipAnimator>,
        IConfigurable<BulletRainConnector>,
        IConfigurable<IRussianBossEvents>,
        IConfigurable<Selector>
    {
        IClipAnimator _clipAnimator;
        IClip _clip;

        BulletRainConnector _connector;
        IRussianBossEvents _events;
        Selector _selector;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = dependency.GetClipByName("Impulse");
            // Registered at configuration time, not on enter, so it stays attached for the life of
            // the state object.
            _clipAnimator.AddOnFinishListener(OnAnimationCompleted);
        }

        public void Configure(BulletRainConnector dependency)
        {
            this._connector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _clipAnimator.PlayAnimation(_clip);
        }

        private void OnAnimationCompleted(string animationName)
        {
            // The helper gets this state's clip name and the finished clip name; when it rejects
            // the callback, nothing is reported.
            if(!this.ShouldAnimationCallbackBeProcessed(_clip.Name, animationName))
            {
                return;
            }
            
            // The connector is told before the step event is raised.
            _connector.OnImpulseDone();
            this._events.OnStrongStep(this._selector.Transform.position);
        }

        public void Configure(IRussianBossEvents dependency)
        {
            this._events = dependency;
        }

        public void Configure(Selector dependency)
        {
            this._selector = dependency;
        }
    }
}
