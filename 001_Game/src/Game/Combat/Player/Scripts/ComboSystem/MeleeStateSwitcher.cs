/*
 * A state that, on entry, switches the melee FSM to the state named by stateToSet. The Configure
 * call that sets the MeleeFSM must run before the first entry.
 */
using Game.Combat.Common;
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.ComboSystem
{
    public class MeleeStateSwitcher : StateMachineMB, IConfigurable<MeleeFSM>
    {
        public string stateToSet;
        protected MeleeFSM _meleeFsm;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _meleeFsm.SetCurrentState(stateToSet);
        }

        public void Configure(MeleeFSM dependency)
        {
            _meleeFsm = dependency;
        }
    }
}
