/*
 * Keeps a corridor section stocked with randomly chosen minions. MinionSpawner gathers enemy
 * definitions and spawn points from its children and hands timing to a Continuous strategy, which
 * spawns one minion after each delay until a capacity is reached. Deaths arrive through the
 * NPC_DEAD_COMPLETED event and free a slot. Play and Pause toggle both a flag and the object's
 * active state. ImmediateFinish stops spawning, forces every tracked minion to die, and can
 * briefly halve the time scale.
 */
namespace Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner
{
    using System;
    using global::NonPlayableCharacters;
    using DG.Tweening;
    using System.Collections.Generic;
    using UnityEngine;
    using Game.Events;

    public class MinionSpawner : MonoBehaviour, ISpawner
    {
        private IStrategy _spawnStrategy;

        public int  maxMinions          = 3;
        public int  timeToSpawnAEnemy   = 1;
        public bool startAutomatically  = true;
        public float slowMotionTime = 1;

        private bool _playing;

        public EnemyDefinition[] EnemyDefinitions      { get; private set; }
        public MinionSpawnPoint[]   MinionSpawnPoints   { get; private set; }

        private static string EventToListen => "NPC_DEAD_COMPLETED";
        
        private void Awake()
        {
            // Inactive children are included, so disabled definitions and points still take part.
            EnemyDefinitions    = GetComponentsInChildren<EnemyDefinition>(true);
            MinionSpawnPoints   = GetComponentsInChildren<MinionSpawnPoint>(true);
            // maxMinions and timeToSpawnAEnemy are read only here, so later changes to them don't
            // reach the strategy.
            _spawnStrategy = new Continuous(this, maxMinions, timeToSpawnAEnemy);
            
            // Removing first keeps a single registration of this handler.
            Outriders.Events.EventQueue.instance.RemoveListener(
                                                                  EventToListen,
                                                                  OnEnemyDead
                                                                 );

            Outriders.Events.EventQueue.instance.AddListener(EventToListen, OnEnemyDead);

            // Pausing deactivates the object, so Update stops running until Play is called from
            // elsewhere.
            if(startAutomatically)
            {
                Play();
            }
            else
            {
                Pause();
            }
        }

        private void OnDestroy()
        {
            Outriders.Events.EventQueue.instance.RemoveListener(
                                                                  EventToListen,
                                                                  OnEnemyDead
                                                                 );
        }

        private void Update()
        {
            if(_playing) {
                _spawnStrategy.Update();
            }
        }

        public NpcFSM SpawnRandom(MinionSpawnPoint minionSpawnPoint = null)
        {
            return _spawnStrategy.SpawnRandom(minionSpawnPoint);
        }

        public void Play()
        {
            _playing                    = true;
            gameObject.SetActive(true);
        }

        public void ImmediateFinish()
        {
            Pause();
            _spawnStrategy.ImmediateFinish();
            if(slowMotionTime > 0){
                PerformSlowMotion();
            }
        }

        public void Pause()
        {
            _playing = false;
            gameObject.SetActive(false);
        }

        public NpcFSM SpawnNextEnemy(EnemyDefinition enemyDefinition, MinionSpawnPoint spawnPoint)
        {
            var                     spawnState  = spawnPoint.spawnState;
            // Sets the definition's x scale to the spawn point's facing before spawning.
            enemyDefinition.transform.localScale = new Vector3(Facing.GetDirOf(spawnPoint.transform),1f,1f);
            // A failed spawn returns null. On success, the instance is read before Reset is called
            // on the definition.
            if(!enemyDefinition.SpawnWithState(spawnState, spawnPoint.position, spawnPoint.vector3Value))
            {
                return null;
            }

            var enemy = enemyDefinition.instance;
            enemyDefinition.Reset();
            return enemy;
        }

        private void OnEnemyDead(Outriders.Events.Event data)
        {
            // The payload must be an NpcDeath; any other type throws on the cast.
            var npcDeath = (NpcDeath)data.data;
            _spawnStrategy.OnEnemyDead(npcDeath.Npc);
        }


        /// <summary>
        /// Sets the time service scale to 0.5, waits slowMotionTime on the tween's clock, then sets
        /// it back to 1.
        /// </summary>
        private void PerformSlowMotion() {
            DOTween.Sequence().AppendCallback( ()=> {Entities.Services.Time.TimeService.TimeScale = .5f; })
                   .AppendInterval(slowMotionTime)
                   .AppendCallback( ()=> {Entities.Services.Time.TimeService.TimeScale = 1f;} );
        }
    }

    /// <summary>
    /// Holds the alive minions in a list whose initial capacity is the maximum. Adds happen only
    /// while the count is below that capacity, so the list never grows and Capacity acts as the
    /// limit. A maximum of 0 means nothing ever spawns.
    /// </summary>
    internal class Continuous : IStrategy
    {
        private float                       _timeSinceSpawn;
        private readonly ISpawner           _spawner;
        private readonly List<NpcFSM>       _aliveMinionsList;
        private readonly int                _timeToSpawnAnEnemy;
        private readonly int                _maxEnemiesAtTheSameTime;
        
        private int AliveCount    => _aliveMinionsList.Count;
        private int AliveCapacity => _aliveMinionsList.Capacity;

        public Continuous(ISpawner spawner, int maxEnemiesAtTheSameTime, int timeToSpawnAnEnemy)
        {
            _spawner                 = spawner;
            _timeToSpawnAnEnemy      = timeToSpawnAnEnemy;
            _aliveMinionsList        = new List<NpcFSM>(maxEnemiesAtTheSameTime);
        }

        public void Update()
        {
            // The timer doesn't advance while the list is full, so after the spawn that filled it,
            // the full delay runs again once a slot frees up.
            if(AliveCount >= AliveCapacity)
            {
                return;
            }

            // Uses Unity's Time.deltaTime. For example, a 1-second delay at 60 fps spawns on about
            // the 60th frame after the last spawn.
            _timeSinceSpawn += Time.deltaTime;
            
            if(_timeSinceSpawn < _timeToSpawnAnEnemy)
            {
                return;
            }

            // The timer resets only on a successful spawn, so a failed attempt is retried on the
            // next frame.
            SpawnRandom();
        }

        public NpcFSM SpawnRandom(MinionSpawnPoint spawnPoint = null)
        {
            if(AliveCount >= AliveCapacity) {
                return null;
            }

            // Random.Range with int arguments excludes the upper bound, so every definition and
            // every point can be picked.
            var enemyDefinition = _spawner.EnemyDefinitions[UnityEngine.Random.Range(0, _spawner.EnemyDefinitions.Length)];
            if(!spawnPoint) {
                 spawnPoint = _spawner.MinionSpawnPoints[UnityEngine.Random.Range(0, _spawner.MinionSpawnPoints.Length)];
            }
            
            var enemyFsm = _spawner.SpawnNextEnemy(enemyDefinition, spawnPoint);
            if(!enemyFsm) {
                return null;
            }

            _aliveMinionsList.Add(enemyFsm);
            _timeSinceSpawn = 0;
            return enemyFsm;
        }

        /// <summary>
        /// Removing an NPC that isn't tracked has no effect.
        /// </summary>
        public void OnEnemyDead(NpcFSM npcFsm)
        {
            _aliveMinionsList.Remove(npcFsm);
        }

        /// <summary>
        /// Each tracked minion takes a huge-damage melee hit, with its direction set from the
        /// minion's position relative to the camera centre. If that hit doesn't kill, a second one
        /// follows. Errors are logged per minion so the rest are still processed. The list isn't
        /// cleared here; entries leave it through OnEnemyDead.
        /// </summary>
        public void ImmediateFinish()
        {
            var cameraBounds = ScreenBounds.Get(true);
            HitDescriptor hit      = HitDescriptor.HugeDamage("MinionSpawner_Auto_Kill", 1, _spawner.transform, HitDescriptor.Type.MELEE);
            HitDescriptor extraHit = HitDescriptor.HugeDamage("MinionSpawner_Auto_Kill_Extra", 1, _spawner.transform, HitDescriptor.Type.MELEE);
            _aliveMinionsList.ForEach(npc => {
                try {
                    hit.direction = Facing.GetRelativeFacingDir(npc.CombatFsm.Selector.RootTr,cameraBounds.center);
                    if(! npc.CombatFsm.OnHit(hit).deathAfterHit ) {
                        extraHit.direction             = Facing.GetRelativeFacingDir(npc.CombatFsm.Selector.RootTr,cameraBounds.center);
                        npc.CombatFsm.OnHit(extraHit);
                    }
                }catch(Exception e)
                {
                    Debug.LogError("Error killing enemy " + e.Message + " \n" + e.StackTrace);
                }

            });
        }
    }
}
