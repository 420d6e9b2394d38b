/*
 * Room behaviour that feeds mines onto conveyor belts until the player gets past a limit point. On
 * enable it checks whether the room already counts as completed under its CompletedWhen rule. If
 * so, it stops the belts and hides the starting mines; otherwise it shows them and schedules
 * SpawnMine every 0.9 s. Update turns spawning off and stops the belts once the player's x is no
 * longer left of the limit point. Each mine gets its countdown disabled and its damage set to 6.
 */
using Game.Combat;
using Game.Combat.ExploitableElement.Mine;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using Game.Scenario.Common.ConveyorBelt;
using Game.Scripts.Components;
using EZObjectPools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Room39
{
    public class Room39CustomBehaviour : MonoBehaviour, IRoomCustomBehaviour
    {
        public Transform[] minesSpawnPoints;        
        public Transform limitPointToNotSpawnMines;
        public Feet minesExploder;
        public RoomSystem roomSystem;

        /// <summary>
        /// Looked up by path on every access, not cached.
        /// </summary>
        private Transform _initialMinesTr => transform.Find("Elements/InitialMines");
        private EZObjectPool _minePool;
        
        private int _nextSpawnPointIndex;
        private bool _minSpawningEnabled = false;
        
        private void Awake()
        {
            _minePool = transform.Find("Elements/Pool").GetComponent<EZObjectPool>();

            var exploderTr = minesExploder.transform;
            minesExploder.Configure(new Selector(exploderTr, exploderTr, exploderTr));
        }

        private void Start()
        {
            // Start runs after the first OnEnable, so the initial mines may already be active
            // before they are set up here.
            var mines = _initialMinesTr.GetComponentsInChildren<ExplosiveMine>();
            
            foreach (var mine in mines)
            {
                SetupMine(mine);
            }
        }

        private void OnEnable()
        {
            var room = roomSystem.FindRoomByName(name);
            var completedWhen = room.completedWhen;
            // Any CompletedWhen value other than these two leaves isCompleted false, so spawning
            // starts.
            var isCompleted = 
                (completedWhen == Room.CompletedWhen.CompletedAtLeastOneTime && roomSystem.IsCompleted(name)) ||
                (completedWhen == Room.CompletedWhen.CompletedAtSession && roomSystem.IsCompletedAtSession(name));
            
            if (isCompleted)
            {
                StopConveyorBelts();
                ToggleInitialMines(false);
                return;
            }

            _minSpawningEnabled = true;
            ToggleInitialMines(true);
            // The first call is immediate (delay 0), then repeats every 0.9 s. OnDisable cancels
            // it, and a re-enable schedules it again.
            InvokeRepeating(nameof(SpawnMine), 0, 0.9f);
        }

        private void OnDisable()
        {
            CancelInvoke(nameof(SpawnMine));
        }
        
        public void OnEnteredInRoom(Door usingDoor)
        {
            
        }
        
        public void OnLeftRoom(Door usingDoor)
        {
            
        }

        public void OnBackFromTerminal()
        {
            
        }

        public bool ShouldCombatBeStarted(Door usingDoor)
        {
            return true;
        }

        public bool ShouldMarkAsCompleted()
        {
            return true;
        }

        public void OnCombatStarted()
        {
            
        }

        public void OnCombatFinished()
        {
            
        }

        private void Update()
        {
            if (!_minSpawningEnabled) return;
            
            // True while the player is left of the limit point. The first frame at or past it
            // turns spawning off until the next OnEnable, because the early return above skips
            // further checks.
            var reachedTheLimit = SelectorsManager.Player.CombatFSM._selector.Position.x < limitPointToNotSpawnMines.position.x;
            _minSpawningEnabled = reachedTheLimit;
            if (!reachedTheLimit) StopConveyorBelts();
        }

        private void StopConveyorBelts()
        {
            var conveyorBelts = transform.Find("Elements/ConveyorBelts")
                .GetComponentsInChildren<ConveyorBelt>();
            
            for (var i = 0; i < conveyorBelts.Length; i++)
            {
                var conveyorBelt = conveyorBelts[i];
                conveyorBelt.enabled = false;
                conveyorBelt.spriteAnimator.enabled = false;
                conveyorBelt.spriteAnimator.StopPlaying();
            }
        }

        private void ToggleInitialMines(bool status)
        {
            _initialMinesTr.gameObject.SetActive(status);
        }

        private void SpawnMine()
        {
            // The repeating invoke keeps firing after spawning is turned off; this check makes
            // those calls do nothing.
            if (!_minSpawningEnabled) return;
            // If the pool has no free object, nothing is placed, but the spawn index still
            // advances.
            if (_minePool.TryGetNextObject(
                    minesSpawnPoints[_nextSpawnPointIndex].position,
                    Quaternion.identity,
                    out var mine)
                    ) SetupMine(mine.GetComponent<ExplosiveMine>());

            // Round-robin over the spawn points, e.g. with 3 points the indices go 0, 1, 2, 0. The
            // array needs at least one entry.
            _nextSpawnPointIndex = _nextSpawnPointIndex < minesSpawnPoints.Length - 1 ? _nextSpawnPointIndex + 1 : 0;
        }

        /// <summary>
        /// Applied to the initial mines in Start and to each pooled mine when it is placed.
        /// </summary>
        private static void SetupMine(ExplosiveMine explosiveMine)
        {
            explosiveMine.countingDownEnabled = false;
            explosiveMine.damage = 6;
        }
    }
}
