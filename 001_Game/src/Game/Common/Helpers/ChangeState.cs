/*
 * State-machine node that, when entered, switches an ancestor state machine found by fsmName to
 * the state named stateName; Initialize must run before PerformEnter so that the lookup has been
 * made.
 */
using ElreZo.StateMachine;

using UnityEngine;

namespace Game.Common.Helpers
{
    public class ChangeState : StateMachineMB
    {
        public string fsmName;
        public string stateName;
        
        private StateMachineMB _stateMachine;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            
            isRootMachine = false;
            _stateMachine = FindParentFSMInHierarchy(fsmName);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            _stateMachine.SetCurrentState(stateName);
        }
    }
}
