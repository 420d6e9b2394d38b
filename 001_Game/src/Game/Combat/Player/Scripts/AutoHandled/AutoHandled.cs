/*
 * Runs a state's enter, update and exit through an IHandler, passing each call the Selector and
 * clip animator set through Configure. The handler comes from the enter bundle only when none is
 * held, and it is cleared on exit so the next entry reads a new one.
 */
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.AutoHandled
{
    public class AutoHandled : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        IHandler _currentHandler;
        Selector _selector;
        IClipAnimator _clipAnimator;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // `as` yields null when the bundle object is not an IHandler; every later call is then
            // skipped by `?.`.
            if (_currentHandler == null) _currentHandler = bundle.GetObject() as IHandler;
            _currentHandler?.OnEnter(_selector, _clipAnimator);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _currentHandler?.OnUpdate(_selector, _clipAnimator);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _currentHandler?.OnExit(_selector, _clipAnimator);
            _currentHandler = null;
        }
    }
}
