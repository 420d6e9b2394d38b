/*
 * Drives the closing block of a fight. StartWave holds the player idle and sends the character
 * driven by sonyCombatFsm along a JumpToPoint. The landing starts a timed sequence that spawns
 * maxMinions enemies, each walking to a point under its own movement handler. Combat starts when
 * every enemy has reported arriving, or six seconds after the landing, whichever comes first. Two
 * seconds later everyone fights and the pointSelector trigger appears. The wave ends when the
 * player's feet enter that trigger; otherwise the director is notified ten seconds later.
 */
using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Combat.Player.Scripts.AutoHandled;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.NonPlayableCharacters._50N1.Combat;
using NonPlayableCharacters;
using Game.Scripts.Components;
using Game.Scripts.Helpers;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.Scripts
{
    public class LastWave : CombatWave, ITriggerDelegate
    {
        public GameObject pointSelector;
        public BW_Combat_Scene_Finished director;
        public SonyCombatFsm sonyCombatFsm;
        public MinionSpawner minionSpawner;
        public CharacterRunToPositionHandler[] movementHandlers;
        
        private JumpToPoint _jumpToPoint;
        private NpcFSM[] _initialEnemies;
        private bool _finished;
        private Selector _playerSelector;
        private int _enemyReachedPositionCount;
        private Sequence _lastSequence;
        private float _safetyTime;
        private bool _sonyLanded;
        private bool _lastCombatBehaviourStarted;

        private void Awake()
        {
            // The goal trigger stays hidden until combat starts, and its emitter forwards trigger
            // callbacks to this wave.
            pointSelector.SetActive(false);
            pointSelector.GetComponent<TriggerEmitter>().triggerDelegate = this;
            _jumpToPoint = GetComponentInChildren<JumpToPoint>();
            // The end of the jump is the only path into the enemy spawn sequence.
            _jumpToPoint.onFinished = OnSonyLanded;
        }

        /// <summary>
        /// Kills the pending sequence so its callbacks, including the director call, cannot run
        /// after destruction.
        /// </summary>
        private void OnDestroy()
        {
            if (_lastSequence == null)
            {
                return;
            }

            _lastSequence.Kill();
            _lastSequence = null;
        }

        public override void StartWave()
        {
            _sonyLanded = false;
            _safetyTime = 0;
            _lastCombatBehaviourStarted = false;
            _enemyReachedPositionCount = 0;
            _finished = false;
            // Sized by maxMinions. MinionSpawnPoints and movementHandlers need at least as many
            // entries, because SpawnRandomEnemy indexes all three with the same index.
            _initialEnemies = new NpcFSM[minionSpawner.maxMinions];
            _playerSelector = SelectorsManager.Player.CombatFSM._selector;
            var dataBundle = DataBundle.Create().PutObject(new RastHandled(_playerSelector));
            _playerSelector.CombatStateMachine.SetCurrentState("AutoHandled", dataBundle);
            sonyCombatFsm.SetCurrentState("Handled", DataBundle.Create().PutObject(_jumpToPoint));
            _playerSelector.FaceTo(-1);
        }

        /// <summary>
        /// Counts arrivals, and the maxMinions-th call starts combat. For example, with maxMinions
        /// 3 the third call triggers StartCombatBehaviour, and any later calls hit its guard.
        /// </summary>
        public void OnEnemyReachedPosition()
        {
            _enemyReachedPositionCount++;

            if (_enemyReachedPositionCount < minionSpawner.maxMinions)
            {
                return;
            }

            StartCombatBehaviour();
        }

        private void OnSonyLanded(Selector obj)
        {
            _sonyLanded = true;
            sonyCombatFsm.UnsetCurrentState();
            // Timeline after landing: the director is notified at 0 s, the Sony selector faces -1
            // at 3 s, and at 4 s all enemies are spawned and the minion spawner starts.
            DOTween.Sequence()
                .AppendCallback(director.OnLastBlockStarted)
                .AppendInterval(3)
                .AppendCallback(() =>
                {
                    sonyCombatFsm._selector.FaceTo(-1);
                }).AppendInterval(1)
                .AppendCallback(() =>
                {
                    for (int i = 0, count = minionSpawner.maxMinions; i < count; i++)
                    {
                        SpawnRandomEnemy(i);
                    }

                    minionSpawner.Play();
                }).AppendInterval(1);
        }
        
        /// <summary>
        /// The safety timer counts only between the landing and the start of combat. Combat
        /// therefore begins about six seconds after landing even if some enemy never reports its
        /// arrival.
        /// </summary>
        public override void PerformUpdate()
        {
            base.PerformUpdate();

            if (!_sonyLanded || _lastCombatBehaviourStarted)
            {
                return;
            }

            _safetyTime += Time.deltaTime;

            if (_safetyTime > 6)
            {
                StartCombatBehaviour();
            }
        }

        /// <summary>
        /// Guarded so the arrival count and the safety timer can both call it without repeating.
        /// After 2 s, the initial enemies enter Combat, Sony seeks a target, the player switches to
        /// Melee and the goal trigger appears. Ten seconds later the director's not-completing
        /// callback runs, unless the trigger has already killed the sequence.
        /// </summary>
        private void StartCombatBehaviour()
        {
            if (_lastCombatBehaviourStarted)
            {
                return;
            }

            _lastCombatBehaviourStarted = true;
            _lastSequence = DOTween.Sequence().AppendInterval(2).AppendCallback(() =>
            {
                foreach (var npcFsm in _initialEnemies)
                {
                    npcFsm.SetCurrentState("Combat", restartIfTheSame: true);
                }

                sonyCombatFsm.SetCurrentState("SeekingTarget", restartIfTheSame: true);
                _playerSelector.CombatStateMachine.SetCurrentState("Melee");
                pointSelector.SetActive(true);
            }).AppendInterval(10).AppendCallback(director.OnRastNotCompletingLastBlock);
        }

        private void SpawnRandomEnemy(int index)
        {
            // Each spawned NPC enters Handled with its own movement handler, so it walks to its
            // point before combat.
            var npcFsm = minionSpawner.SpawnRandom(minionSpawner.MinionSpawnPoints[index]);
            var dataBundle = new DataBundle().PutObject(movementHandlers[index]);
            _initialEnemies[index] = npcFsm;
            npcFsm.CombatFsm.SetCurrentState("Handled", dataBundle, restartIfTheSame: true);
        }

        public override bool IsCompleted()
        {
            return _finished;
        }

        public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
        {
            // Only the player's feet collider counts, and only the first time; anything else
            // entering the trigger is ignored.
            if (_finished || !other.CompareTag("Feet") || !other.GetComponent<Feet>().combatSelector.IsPlayer)
            {
                return;
            }

            _finished = true;
            // Killing the sequence cancels the pending director callback for not reaching the
            // point.
            _lastSequence?.Kill();
            _lastSequence = null;
            pointSelector.SetActive(false);
            // The player's hit receiver is disabled once the goal is reached.
            SelectorsManager.Player.CombatFSM._selector.HitReceiver.Disable(true);
        }

        public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
        {
        }

        public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
        {
        }

        /// <summary>
        /// Holds the player in AutoHandled: it plays "Idle" once on entry and does nothing per
        /// frame until StartCombatBehaviour switches the player to Melee.
        /// </summary>
        private class RastHandled : IHandler
        {
            private readonly Selector _selector;

            public RastHandled(Selector selector)
            {
                _selector = selector;
            }
            
            public void OnEnter(Selector selector, Game.Scripts.Components.ClipAnimators.IClipAnimator clipAnimator)
            {
                _selector.SpriteAnimator.Play("Idle");
            }

            public void OnUpdate(Selector selector, Game.Scripts.Components.ClipAnimators.IClipAnimator clipAnimator)
            {
            }

            public void OnExit(Selector selector, Game.Scripts.Components.ClipAnimators.IClipAnimator clipAnimator)
            {
            }
        }
    }
}
