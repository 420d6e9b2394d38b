/*
 * State that forwards enter, update and exit to an IHandler carried as the entering bundle's
 * object; a bundle without a handler keeps the previously stored one.
 */
using ElreZo.StateMachine;

namespace Game.Combat.Common.Scripts.States
{
    public class Managed : State
    {
        public IHandler currentHandler;
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            if (bundle.GetObject() is IHandler manager)
            {
                currentHandler = manager;
            }
            
            // With no handler stored, the calls are skipped; NullManager is an explicit do-nothing
            // handler.
            currentHandler?.OnEnter(this);
        }
        
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            currentHandler?.OnUpdate(this);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            currentHandler?.OnExit(this);
        }
        
        public class NullManager : IHandler
        {
            public void OnEnter(State state) { }
            public void OnUpdate(State state) { }
            public void OnExit(State state) { }
        }
    }
}
