/*
 * Runs one enemy elevator as a cycle of states: Disabled (free), GoingUp, Spawning, Exiting, then
 * back to Disabled. Transport spawns the given enemy on the platform and raises it. Spawning hands
 * the NPC to a JumpToPoint so it leaps off, then unparents it. Exiting moves the platform away.
 * The combat director uses IsFree to pick elevators, so an elevator takes a new enemy only after a
 * full cycle.
 */
using DG.Tweening;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.Combat;
using NonPlayableCharacters;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.Elevator.Scripts
{
    public class EnemyElevator : MonoBehaviour
    {
        /// <summary>
        /// The local y at which the platform stops to let the enemy jump off.
        /// </summary>
        private const float SPAWN_POSITION = -9.2f;
        
        private InlineFsm _fsm;
        private Vector3 _initialPosition;
        private EnemyDefinition _currentTransportingEnemy;
        private Transform _tr;
        private JumpToPoint _jumpToPoint;
        private NpcFSM _currentNpc;
        /// <summary>
        /// Direction the carried NPC is turned to face before the ride.
        /// </summary>
        public int facingDir = 1;

        private void Awake()
        {
            _tr = transform;
            _initialPosition = _tr.localPosition;
            _jumpToPoint = _tr.Find("JumpToPoint").GetComponent<JumpToPoint>();
            
            _fsm = new InlineFsm();
            _fsm.AddState(new Disabled(this));
            _fsm.AddState(new GoingUp(this));
            _fsm.AddState(new GoingUp(this));
            _fsm.AddState(new Spawning(this));
            _fsm.AddState(new Exiting(this));
        }

        private void OnEnable()
        {
            // Each enable puts the elevator back into the free state.
            _fsm.SetCurrentState(Disabled.NAME);
        }

        private void Update()
        {
            _fsm.Update();
        }

        private void ResetPosition()
        {
            _tr.localPosition = _initialPosition;
        }

        public bool IsFree()
        {
            // Also false when no state is set, so an elevator counts as free only in Disabled.
            return _fsm.CurrentState?.Name == Disabled.NAME;
        }

        
        
        /// <summary>
        /// Meant for a free elevator: the stored enemy is read when GoingUp is entered.
        /// </summary>
        public void Transport(EnemyDefinition enemyDefinition)
        {
            _currentTransportingEnemy = enemyDefinition;
            _fsm.SetCurrentState(GoingUp.NAME, true);
        }

        #region States
        private class Disabled : InlineFsm.State
        {
            public const string NAME = "Disabled";
            
            public Disabled(EnemyElevator enemyElevator)
            {
                Name = NAME;
                
                // Disabled sets no enter handler; the position reset here happens once, when the
                // state is built in Awake.
                enemyElevator.ResetPosition();
            }
        }
        
        private class GoingUp : InlineFsm.State
        {
            public const string NAME = "GoingUp";
            
            public GoingUp(EnemyElevator enemyElevator)
            {
                Name = NAME;
                
                OnEnter = fsm =>
                {
                    // Every ride starts from the initial position, whatever Exiting left.
                    enemyElevator.ResetPosition();
                    enemyElevator._currentNpc = enemyElevator._currentTransportingEnemy.SpawnWithState("Wait", Vector3.zero);
                    var selector = enemyElevator._currentNpc.CombatFsm.Selector;
                    selector.Transform.SetParent(enemyElevator._tr);
                    selector.Transform.localPosition = new Vector3(0, .2f, 0);
                    // Cliff checks stay off while the NPC rides; both JumpToPoint callbacks turn
                    // them back on.
                    selector.Feet.checkCliffOverlap = false;
                    selector.FaceTo(enemyElevator.facingDir);
                    
                    enemyElevator.transform.DOLocalMoveY(SPAWN_POSITION, 1)
                        .SetEase(Ease.InFlash)
                        .OnComplete(() => fsm.SetCurrentState(Spawning.NAME));
                };
            }
        }
        
        private class Spawning : InlineFsm.State
        {
            public const string NAME = "Spawning";
            
            public Spawning(EnemyElevator enemyElevator)
            {
                Name = NAME;
                
                OnEnter = fsm =>
                {
                    // The callbacks are reassigned on each entry so they always capture this state
                    // machine. A finished jump sends the NPC seeking a target, while an
                    // interrupted one only restores cliff checks; both free the platform through
                    // Exiting.
                    enemyElevator._jumpToPoint.onFinished = npcSelector =>
                    {
                        npcSelector.Feet.checkCliffOverlap = true;
                        npcSelector.CombatStateMachine.SetCurrentState("SeekingTarget");
                        fsm.SetCurrentState(Exiting.NAME);
                    };
                    
                    enemyElevator._jumpToPoint.onInterrupted = npcSelector =>
                    {
                        npcSelector.Feet.checkCliffOverlap = true;
                        fsm.SetCurrentState(Exiting.NAME);
                    };

                    var bundle = DataBundle.Create().PutObject(enemyElevator._jumpToPoint);
                    enemyElevator._currentNpc.CombatFsm.SetCurrentState("Handled", bundle, true);
                    // The NPC is unparented once it is in the Handled state, so the platform can
                    // leave without it.
                    enemyElevator._currentNpc.CombatFsm.Selector.Transform.SetParent(null);
                    enemyElevator._currentNpc = null;
                };
            }
        }
        
        private class Exiting : InlineFsm.State
        {
            public const string NAME = "Exiting";
            
            public Exiting(EnemyElevator enemyElevator)
            {
                Name = NAME;
                
                OnEnter = fsm =>
                {
                    // Moves up to y 22 over 1s, and the elevator becomes free again once that
                    // tween completes.
                    enemyElevator._tr.DOLocalMoveY(22, 1)
                        .SetEase(Ease.InFlash)
                        .OnComplete(() => fsm.SetCurrentState(Disabled.NAME));
                };
            }
        }
        #endregion
    }
}
