/*
 * Runs the live fight for one wave. On a first-time entry it spawns as many enemies of the current
 * wave's sequence as its concurrency limit allows, each at a random spawn point. Event listeners
 * added once in Initialize react to NPC deaths only while this state is active: each death spawns
 * the next definition, or starts a brief slow motion once the sequence is completed. After the
 * death animation finishes, the director is told the wave is completed. Player death goes to the
 * director, and pausing goes through the injected pause director.
 */
namespace Game.VrCombat.States.FightingStates {
    using States;
    using System;
    using System.Collections;
    using Combat;
    using Combat.Common;
    using Combat.Common.States;
    using Components;
    using Combat.Common.Scripts.CombatCorridorFlow;
    using Entities.Services.Time;
    using Events;
    using Services.Input;
    using GameGUI.Combat;
    using ElreZo.StateMachine;
    using Outriders.Events;
    using Scripts.Components;
    using Services.Audio;
    using UnityEngine;
    using Time = UnityEngine.Time;
    using Game.Combat.Common.Extensions.StateMachineMB;

    public class Fighting : State, Combat.Common.IConfigurable<IWaveDirector>, Combat.Common.IConfigurable<IPauseDirector> {
        public Transform spawnPoints;
        private IWaveDirector _director;
        private IPauseDirector _pauseHandler;

        private EnemySequence selectedSequence {
            // The enemy set's sequences are indexed by wave.
            get {
                var set = _director.SelectedEnemySet.spawnSequences;
                // CurrentWave is one-based, so wave 1 reads sequence index 0.
                return set.sequences[Mathf.Min(_director.CurrentWave - 1, set.sequences.Length)];
            }
        }

        /// <summary>
        /// Unity focus callback, which pauses only when the platform setting allows it and this
        /// state is active.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus) {
            if (!GeneralSettings.playingPlatform.PauseGameWhenLoseFocus) {
                return;
            }
            if (!hasFocus && Active) {
                _pauseHandler.Pause();
            }
        }

        public override void Initialize(ElreZo.StateMachine.IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            AttachListeners();
        }

        public void Configure(IWaveDirector dependency) {
            _director = dependency;
        }

        public void Configure(IPauseDirector dependency) {
            _pauseHandler = dependency;
        }


        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            // Cancels a slow motion coroutine still pending from an earlier entry.
            StopAllCoroutines();
            // Resuming from pause passes false, so the enemies already on the field are kept and
            // no new wave is spawned.
            var firstTime = bundle.GetBoolean();
            SetPlayerInCombatMode();
            if (!firstTime) {
                return;
            }

            SpawnWave();
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            if (InputService.HandlerForDirector.pauseIsPressedDown) {
                _pauseHandler.Pause();
            }
        }

        private void AttachListeners() {
            // Listeners are added once and persist through other states, which is why each one
            // checks Active.
            EventQueue.instance.AddListener("NPC_DEAD_COMPLETED", eventData => {
                if (!Active) {
                    return;
                }

                // Time scale is forced back to normal in case slow motion is still running.
                TimeService.TimeScale = 1;
                var e = eventData.data as NpcDeath;
                e.Npc.CombatFsm.UnsetCurrentState();
                if (selectedSequence.Completed) {
                    _director.OnWaveCompleted();
                }
            }, false);

            EventQueue.instance.AddListener("NPC_DEAD", eventData => {
                if (!Active) {
                    return;
                }

                var sequence = selectedSequence;
                if (sequence.Completed) {
                    // The sequence is completed by this kill, so slow motion plays for the final
                    // enemy.
                    StartCoroutine(PerformSlowMotion());
                } else {
                    var definition = sequence.GetNext();
                    // GetNext may yield nothing when every definition has already been spawned.
                    if (definition) {
                        SpawnEnemy(definition);
                    }
                }
            }, false);


            // This listener has no Active check, so player death reaches the director in any
            // state.
            EventQueue.instance.AddListener("Player_Dead", eventData => { _director.OnPlayerDeath(); }, false);
        }


        private void SetPlayerInCombatMode() {
            _director.SetPlayerInCombatMode();
        }


        private void SpawnWave() {
            var sequence = selectedSequence;
            // With a limit of 3 and a sequence of 5, the first three spawn now and the other two
            // follow one per death.
            var maxRange = Mathf.Min(sequence.maxConcurrentEnemies, sequence.Length);
            for (int i = 0, len = sequence.Length; i < len; i++) {
                // Every definition is reset before spawning so state from an earlier attempt is
                // cleared.
                sequence.At(i).Reset();
            }
            for (int i = 0, len = maxRange; i < len; i++) {
                var enemyDefinition = sequence.At(i);
                SpawnEnemy(enemyDefinition);
            }
        }

        private void SpawnEnemy(EnemyDefinition enemyDefinition) {
            enemyDefinition.Reset();
            // The integer Random.Range excludes its upper bound, so any spawn point child can be
            // picked.
            var spawnPoint = spawnPoints.GetChild(UnityEngine.Random.Range(0, spawnPoints.childCount));
            Facing.ToDirection(enemyDefinition.transform, Facing.GetDirOf(spawnPoint));
            enemyDefinition.SpawnWithState("EntranceRunning", spawnPoint.position, Vector3.zero);
            // Defeated enemies are set to blink and disappear.
            enemyDefinition.instance.CombatFsm.GetDeathState<Death>().behaviourAfterDeath =
                Death.BehaviourAfterDeath.BLINK_AND_DISAPPEAR;
        }


        private static IEnumerator PerformSlowMotion() {
            TimeService.TimeScale = 0.5f;
            yield return new WaitForSeconds(1);
            TimeService.TimeScale = 1;
        }
    }
}
