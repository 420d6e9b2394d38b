/*
 * Runs a scripted end-of-combat sequence. NPCs found under the "Npcs" and "Allies" children are
 * frozen in a "Handled" state, and an Animator clip plays while player input is disabled. Once
 * AnimationFinished is called, every NPC is switched to "Combat", input is re-enabled and the wave
 * reports itself complete. From then on, each NPC_DEAD event spawns a replacement for the dead
 * NPC's side from a random pool at a random spawn point.
 */
using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using EZObjectPools;
using Game.Combat;
using Game.Events;
using Game.NonPlayableCharacters.Spawning;
using NonPlayableCharacters;
using Outriders.Events;
using Services.Input;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.EndPart
{
    public class BW_Combat_EndPartCinematic : CombatWave
    {
        public Transform[] enemiesSpawnPoints;
        public Transform[] alliesSpawnPoints;
        public EZObjectPool[] enemiesPools;
        public EZObjectPool[] alliesPools;
        private NpcFSM[] _enemies;
        private NpcFSM[] _allies;
        private bool _finished;

        private void Awake()
        {
            // The true argument includes inactive children, so NPCs that are hidden at load are
            // still collected. Both child objects must exist, because Find returns null otherwise
            // and this line throws.
            _enemies = transform.Find("Npcs").GetComponentsInChildren<NpcFSM>(true);
            _allies = transform.Find("Allies").GetComponentsInChildren<NpcFSM>(true);
        }

        public override void Prepare()
        {
            _finished = false;

            foreach (var npcFSM in _enemies)
            {
                npcFSM.ForceInitialization();
                npcFSM.CombatFsm.SetCurrentState("Handled");
            }

            foreach (var npcFSM in _allies)
            {
                npcFSM.ForceInitialization();
                npcFSM.CombatFsm.SetCurrentState("Handled");
                // Allies start with their visual root hidden, and PlayAlliesRunAnimation turns it
                // back on.
                npcFSM.CombatFsm._selector.RootTr.gameObject.SetActive(false);
            }
        }

        public override void StartWave()
        {
            // Player input stays off for the whole cinematic and is restored only in
            // AnimationFinished.
            InputService.HandlerForCombat.Disable();
            GetComponent<Animator>().Play("EnemiesAppear");
        }

        /// <summary>
        /// This becomes true only in AnimationFinished, so the wave ends with the cinematic even
        /// though replacements keep spawning afterwards.
        /// </summary>
        public override bool IsCompleted()
        {
            return _finished;
        }

        /// <summary>
        /// These four public methods are not called within this class. Each plays one sprite clip
        /// on every NPC of one group.
        /// </summary>
        public void PlayEnemiesRunAnimation()
        {
            foreach (var npcFSM in _enemies)
            {
                npcFSM.CombatFsm.Selector.SpriteAnimator.Play("Run");
            }
        }

        public void PlayAlliesRunAnimation()
        {
            foreach (var npcFSM in _allies)
            {
                npcFSM.CombatFsm._selector.RootTr.gameObject.SetActive(true);
                npcFSM.CombatFsm.Selector.SpriteAnimator.Play("Run");
            }
        }

        public void PlayEnemiesIdleAnimation()
        {
            foreach (var npcFSM in _enemies)
            {
                npcFSM.CombatFsm.Selector.SpriteAnimator.Play("Idle");
            }
        }

        public void PlayAlliesIdleAnimation()
        {
            foreach (var npcFSM in _allies)
            {
                npcFSM.CombatFsm.Selector.SpriteAnimator.Play("Idle");
            }
        }

        /// <summary>
        /// Hands control back to gameplay: NPCs are reinitialised and put into Combat, the Animator
        /// is disabled, input returns and death events start driving respawns.
        /// </summary>
        public void AnimationFinished()
        {
            _finished = true;

            foreach (var npcFSM in _enemies)
            {
                npcFSM.ForceInitialization();
                npcFSM.SetCurrentState("Combat");
            }

            foreach (var npcFSM in _allies)
            {
                npcFSM.ForceInitialization();
                npcFSM.SetCurrentState("Combat");
            }

            GetComponent<Animator>().enabled = false;
            InputService.HandlerForCombat.Enable();
            // The listener is registered here and not in Awake, so deaths during the cinematic
            // cause no respawns.
            EventQueue.instance.AddListener("NPC_DEAD", OnNpcDeadEvent, false);
        }

        /// <summary>
        /// Keeps each side's numbers up. A dead NPC whose team is Team.Enemy is replaced by an
        /// enemy. An NPC of any other team, not only Team.Player, is replaced by an ally set to
        /// Team.Player.
        /// </summary>
        private void OnNpcDeadEvent(Outriders.Events.Event eventData)
        {
            var npc = ((NpcDeath) eventData.data).Npc;

            if (npc.CombatFsm._selector.combatTeam == Team.Enemy)
            {
                SpawnNpc(enemiesPools, enemiesSpawnPoints, Team.Enemy);
            }
            else
            {
                SpawnNpc(alliesPools, alliesSpawnPoints, Team.Player);
            }
        }

        /// <summary>
        /// Picks a pool and a spawn point independently at random. For example, with 2 pools and 3
        /// points the indices fall in 0–1 and 0–2, because the integer Random.Range excludes the
        /// maximum. Both arrays must be non-empty.
        /// </summary>
        private static void SpawnNpc(EZObjectPool[] pools, Transform[] spawnPoints, Team team)
        {
            var pool = pools[Random.Range(0, pools.Length)];
            var spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
            pool.TryGetNextObject(spawnPoint.position, Quaternion.identity, out var go);
            // When the pool yields no object, this respawn is silently skipped.
            if (!go)
            {
                return;
            }

            var npc = go.GetComponentInChildren<NpcFSM>();
            npc.ForceInitialization();
            npc.GoToExploreState();
            npc.CombatFsm._selector.Character.combatTeam = team;
            npc.CombatFsm._selector.HitReceiver.team = team;
            // The Spawning state is set to enter with "EntranceRunning" and zeroed parameters
            // before the FSM is reinitialised and the NPC resurrected. restartIfTheSame then
            // re-enters Spawning even if the NPC is already in it.
            var spawningState = npc.CombatFsm.GetState<SpawningState>("Spawning");
            spawningState.spawningState = "EntranceRunning";
            spawningState.vector3Value = Vector3.zero;
            spawningState.floatValue = 0;
            npc.CombatFsm.ForceInitialization();
            npc.Resurrect();
            npc.CombatFsm.SetCurrentState("Spawning", restartIfTheSame: true);
        }
    }
}
