using Game.Combat.KungFuCircle;
using Game.Combat.Player;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Player
{
    /// <summary>
    /// Selector class that holds the data shared between player states (in player combat StateMachine) through property
    /// getters.<br/>
    /// This being the connection between combat, locomotion and aiming states from player behaviour. It holds a
    /// player agent.
    /// </summary>
    public class PlayerSelector : Combat.Selector
    {
        public PlayerSelector(Transform transform, Transform spriteTr, Transform shadowTr, BattleGrid battleGrid)
            : base(transform, spriteTr, shadowTr, true)
        {
            this.battleGrid = battleGrid;
        }

        /// <summary>
        /// Looked up by name on each access, so a "Trails" child is required.
        /// </summary>
        public Transform TrailsContainer => CombatStateMachine.transform.Find("Trails");
        public MeleeFSM MeleeFsm => CombatStateMachine.GetState<MeleeFSM>("Melee");
        public override Transform RootTr => _transform;

        public override StateMachineMB RootStateMachine
        {
            get
            {
                if (_rootFSM == null)
                {
                    _rootFSM = _transform.GetComponent<StateMachineMB>();
                }

                return _rootFSM;
            }
        }

        /// <summary> Criteria to separate what the logic of a player can do and what can't. Mainly helps enemy
        /// logic. For player specific functions.  </summary>
        public bool CanBeHit()
        {
            var currentAnim = CombatStateMachine.currentStateName;

            return CombatStateMachine.Active 
                && !Character.IsDead 
                && currentAnim != "Hurt" 
                && currentAnim != "FallDown";
        }

        /// <summary>
        /// RootStateMachine must be a PlayerStatesMachine, otherwise the cast throws.
        /// </summary>
        public override void StartListenMessages(global::NonPlayableCharacters.NpcFSM.OnMessage messageListener)
        {
            ((PlayerStatesMachine)RootStateMachine).StartListenMessages(messageListener);
        }

        public override void StopListeningMessages(global::NonPlayableCharacters.NpcFSM.OnMessage messageListener)
        {
            ((PlayerStatesMachine)RootStateMachine).StopListeningMessages(messageListener);
        }

        internal override void TriggerMessage(string message)
        {
            ((PlayerStatesMachine)RootStateMachine).TriggerMessage(message);
        }

        public override bool IsPlayer => true;

        public bool IsRunning
        {
            get
            {
                var state = MeleeFsm.currentStateName;
                // Counts running attacks as running too, matching the Melee state names.
                return state == "Running" || state == "RunPunch" || state == "RunAttack";
            }
        }
    }
}
