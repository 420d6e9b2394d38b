/*
 * Places one NPC from an object pool at a marker's position, at the moment its spawn moment
 * chooses, and starts it with the chosen strategy. Prepare, StartFight and SpawnDuringFight each
 * check the moment and then go through Spawn. Spawn takes a pooled object, sets it up, hides the
 * marker and marks the definition spawned, so later calls find it spawned and do nothing. The
 * strategy methods call Spawn again, which returns true at once, before putting the NPC's combat
 * machine into its first state. Reset clears the link so the definition can spawn again.
 */
using EZObjectPools;
using Game.Combat.Common.Scripts.NpcListenerActions;
using Game.Combat.Common.Scripts.States;
using Game.NonPlayableCharacters;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.NonPlayableCharacters.Spawning;
using Game.Scripts;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters;
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class EnemyDefinition : SpawnDefinition
    {
        /// <summary>
        /// Used by the CUSTOM strategy; SpawnWithState overwrites it with the state it was given.
        /// </summary>
        public string spawningState = string.Empty;
        
        public Team team = Team.Enemy;
        public EZObjectPool pool;
        [Tooltip("Instance set in play mode")]
        public NpcFSM instance;

        private const string SPAWNED_SUFFIX = "_SPAWNED";

        /// <summary>
        /// The marker hides itself whenever it is enabled; at run time only its transform and
        /// settings matter.
        /// </summary>
        private void OnEnable()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// False before spawning; afterwards true once the NPC stops being the player's enemy or
        /// dies.
        /// </summary>
        public override bool IsDefeated => _spawned && (!instance.CombatFsm._selector.IsEnemyOfThePlayer || instance.IsDead());

        public bool IsActive => _spawned && instance.IsActive();
        
        /// <summary>
        /// Only for BEFORE_FIGHT. An empty pool leaves the definition unspawned, so a later call
        /// can try again.
        /// </summary>
        public override void Prepare()
        {
            if (_spawned || !ShouldBePrepared())
            {
                return;
            }

            var spawned = Spawn();
            if (!spawned)
            {
                return;
            }
            ApplySpawnStrategy();
        }

        /// <summary>
        /// Spawning for WHEN_FIGHT_STARTS happens inside the strategy methods, which call Spawn
        /// themselves.
        /// </summary>
        public override void StartFight()
        {
            if (_spawned || !ShouldStartWithFight())
            {
                return;
            }
            
            ApplySpawnStrategy();
        }

        public override void SpawnDuringFight(int defeatedCount)
        {
            if(_spawned || !ShouldBeStartedDuringFight(defeatedCount))
            {
                return;
            }
            
            Spawn();
            ApplySpawnStrategy();
        }

        /// <summary>
        /// Returns null when the pool has nothing. Otherwise the values go into the "Spawning"
        /// state, which is forced in after initialization and resurrection.
        /// </summary>
        public NpcFSM SpawnWithState(string stateToSpawn, Vector3 position, Vector3 vector3Value = default, float floatValue = 0.0f)
        {
            var spawned = Spawn(position);
            if (!spawned)
            {
                return null;
            }
            spawningState = stateToSpawn;
            var spawning = instance.CombatFsm.GetState<SpawningState>("Spawning");
            spawning.spawningState = stateToSpawn;
            spawning.vector3Value = vector3Value;
            spawning.floatValue = floatValue;
            instance.CombatFsm.ForceInitialization();
            instance.Resurrect();
            instance.CombatFsm.SetCurrentState("Spawning", true);
            return instance;
        }

        /// <summary>
        /// Removes the spawned suffix from the name and forgets the instance, so Spawn can take a
        /// new object.
        /// </summary>
        public void Reset()
        {
            name = name.Replace(SPAWNED_SUFFIX, string.Empty);
            instance = null;
            _spawned = false;
        }

        /// <summary>
        /// With a strategy outside the three cases, nothing starts, but a spawned NPC is still
        /// shown.
        /// </summary>
        private void ApplySpawnStrategy()
        {
            switch (spawnStrategy)
            {
                case SpawnStrategy.SPAWN_AND_COMBAT:
                    StartWhenExpectingFightToStart();
                    break;
                case SpawnStrategy.WAITING_FOR_NEAR_ENEMY:
                    StartFightWhenWaiting();
                    break;
                case SpawnStrategy.CUSTOM:
                    AppearWithCustomState();
                    break;
            }
            if (_spawned)
            {
                instance.gameObject.SetActive(true);
            }
        }

        private void StartWhenExpectingFightToStart()
        {
            var spawned = Spawn();
            if (!spawned)
            {
                return;
            }
            
            // Unsetting and then setting the state makes the NPC enter "SeekingTarget" even if
            // that state was already current.
            instance.CombatFsm.initialStateName = "SeekingTarget";
            instance.ForceInitialization();
            instance.Resurrect();
            instance.gameObject.SetActive(true);
            instance.CombatFsm.UnsetCurrentState();
            instance.CombatFsm.SetCurrentState("SeekingTarget", true);
        }

        private void StartFightWhenWaiting()
        {
            var spawned = Spawn();
            if (!spawned)
            {
                return;
            }
            
            instance.ForceInitialization();
            instance.Resurrect();
            // The radius comes from seekRadius and is set before the state is entered.
            instance.CombatFsm.GetState<SeekingTargetRadius>("SeekingTargetInRadius").detectionRadius = seekRadius;
            instance.CombatFsm.UnsetCurrentState();
            instance.CombatFsm.SetCurrentState("SeekingTargetInRadius", true);
            instance.gameObject.SetActive(true);
        }

        private void AppearWithCustomState()
        {
            SpawnWithState(spawningState, transform.position);
        }

        private bool Spawn()
        {
            return Spawn(transform.position);
        }

        /// <summary>
        /// Repeat calls return true without taking another object. The pooled object copies the
        /// marker's scale, so a negative x scale flips it. Listener actions get the new target
        /// before the FSM initializes, and the team goes to both the character and its hit
        /// receiver.
        /// </summary>
        private bool Spawn(Vector3 position)
        {
            if(_spawned)
            {
                return true;
            }

            pool.TryGetNextObject(position, Quaternion.identity, out var npc);
            
            if (!npc)
            {
                return false;
            }

            npc.transform.localScale = transform.localScale;
            
            var fsm = npc.GetComponentInChildren<NpcFSM>();
            instance = fsm;
            
            UpdateTargetAtListenerActions();

            fsm.ForceInitialization();
            fsm.GoToExploreState();
            gameObject.SetActive(false);
            npc.gameObject.SetActive(true);

            instance.CombatFsm._selector.Character.combatTeam = team;
            instance.CombatFsm._selector.HitReceiver.team = team;
            _spawned = true;
            name += SPAWNED_SUFFIX;

            return true;
        }

        private void UpdateTargetAtListenerActions()
        {
            foreach (var action in GetComponents<INpcListenerAction>())
            {
                action.Target = instance;
            }
        }
        
        /// <summary>
        /// Runs only on repaint. It draws the pool template's sprite facing the sign of the
        /// marker's x scale, plus a red seek circle for BEFORE_FIGHT with WAITING_FOR_NEAR_ENEMY.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (Event.current.type != EventType.Repaint)
            {
                return;
            }
            var sprite = pool.Template.transform.Find("NpcSprite").GetComponent<SpriteRenderer>().sprite;
            var tr = transform;
            var position = tr.position;
            GizmoHelpers.DrawSprite(sprite, position, (int) Mathf.Sign(tr.localScale.x));

            if (spawnMoment == SpawnMoment.BEFORE_FIGHT && spawnStrategy == SpawnStrategy.WAITING_FOR_NEAR_ENEMY)
            {
                DecisionHelper.DrawGizmoCircle(position, seekRadius, Color.red);
            }
        }
    }
}
