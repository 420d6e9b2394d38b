/*
 * Runs a gate checkpoint where one car at a time drives up to a laser barrier, waits to be
 * cleared, then drives on. Update spawns the next car from a pool in round-robin order once three
 * seconds pass with no active car, placing it at a random spawn point. The car reports back
 * through ICarFlowHandler. Reaching the barrier opens the laser two seconds later, and the end of
 * the open animation starts the police bot's go-ahead animation. When that animation ends, the
 * current car is told to continue. Passing the barrier closes the laser, and reaching the end
 * limit clears the current car so the spawn timer runs again.
 */
using DG.Tweening;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;
using AK.Wwise;
using Services.Audio;

namespace Game.Scenario.UberCity.Gates
{
    using Object = UnityEngine.Object;
    using Time = UnityEngine.Time;

    public class CarsSpawner : MonoBehaviour, ICarFlowHandler
    {
        [Header("References")]
        public SpriteAnimator policeBotAnimator;

        [Header("Sound Events")]
        public AK.Wwise.Event policeBotScannerSoundEvent;
        
        /// <summary>
        /// Filled in Awake from the children of the SpawnPositions child; SpawnCar picks one at
        /// random, so at least one must exist.
        /// </summary>
        private Transform[] _spawnPositions;
        private Transform _endLimit;
        /// <summary>
        /// Every car under the Cars child, inactive ones included, reused in turn through _index.
        /// </summary>
        private UbercityGatesCar[] _cars;
        private SpriteAnimator _barrelAnimator;

        /// <summary>
        /// Index of the next car to spawn; it wraps to 0 after the last, so with three cars the
        /// order is 0, 1, 2, 0.
        /// </summary>
        private int _index;
        /// <summary>
        /// Counts only while no car is active and is reset at each spawn.
        /// </summary>
        private float _timeSinceSpawnedACar;
        /// <summary>
        /// The car between its spawn and the end limit; while it is set no new car spawns, and the
        /// police bot handler releases this car.
        /// </summary>
        private UbercityGatesCar _currentCar;
        
        private const string POLICE_BOT_ANIMATION_IDLE = "Idle1";
        private const string POLICE_BOT_ANIMATION_GO_AHEAD = "IdleTonfa";
        private const string BARREL_ANIMATION_OPEN = "LaserDoorOpen";
        private const string BARREL_ANIMATION_CLOSE = "LaserDoorClose";
        private const string BARREL_ANIMATION_IDLE = "LaserDoorIdle";

        /// <summary>
        /// Id of the last scanner sound, stopped on disable; each new play overwrites it.
        /// </summary>
        private uint policeBotSoundId;
        
        private void Awake()
        {
            var spawnPositionsTransform = transform.Find("SpawnPositions");
            _spawnPositions = new Transform[spawnPositionsTransform.childCount];
            // Each child is copied into the slot with the same index, so the reverse loop order
            // does not change the result.
            for (int i = _spawnPositions.Length - 1; i >= 0; i--)
            {
                _spawnPositions[i] = spawnPositionsTransform.GetChild(i);
            }
            
            _endLimit = transform.Find("EndLimit");
            
            var carsContainerTransform = transform.Find("Cars");
            // The true argument includes inactive cars, which matters because each car hides
            // itself in its own Awake.
            _cars = carsContainerTransform.GetComponentsInChildren<UbercityGatesCar>(true);

            _barrelAnimator = transform.Find("Laser").GetComponent<SpriteAnimator>();
        }

        private void OnEnable()
        {
            policeBotAnimator.onAnimationEnded += OnPoliceBotAnimationFinished;
            policeBotAnimator.onAnimationTrigger += OnPoliceBotAnimationTrigger;
            _barrelAnimator.onAnimationEnded += OnBarrelAnimationFinished;
        }

        /// <summary>
        /// Handlers are added in OnEnable and removed here, so they follow the enabled state.
        /// </summary>
        private void OnDisable()
        {
            policeBotAnimator.onAnimationEnded -= OnPoliceBotAnimationFinished;
            policeBotAnimator.onAnimationTrigger -= OnPoliceBotAnimationTrigger;
            _barrelAnimator.onAnimationEnded -= OnBarrelAnimationFinished;
            
            // Also stops the scanner sound so it does not keep playing after the gate is disabled.
            AudioService.StopSound(policeBotSoundId);
        }

        private void Update()
        {
            // Unity's object bool check: a live current car blocks spawning, so cars never
            // overlap.
            if (_currentCar) return;
            
            _timeSinceSpawnedACar += Time.deltaTime;

            // Example: a car reaches the limit, and 3 seconds of frames later the next one spawns;
            // the first car also comes 3 seconds after start.
            if (_timeSinceSpawnedACar < 3) return;
            
            SpawnCar();
        }

        private void SpawnCar()
        {
            // Random.Range with int bounds excludes the upper bound, so every index from 0 to
            // Length - 1 can be picked.
            var position = _spawnPositions[Random.Range(0, _spawnPositions.Length)].position;
            _currentCar = _cars[_index];
            _currentCar.Spawn(this, position);

            _index = _index < _cars.Length - 1 ? _index + 1 : 0;
            _timeSinceSpawnedACar = 0;
        }

        public void OnBarrelReached(UbercityGatesCar car)
        {
            // The laser starts opening 2 seconds after the car stops at the barrier.
            DOTween.Sequence()
                .AppendInterval(2f)
                .AppendCallback(() => _barrelAnimator.Play(BARREL_ANIMATION_OPEN));
        }

        public void OnBarrelPassed(UbercityGatesCar car)
        {
            // Called once per car, when it is 15 units past the laser.
            _barrelAnimator.Play(BARREL_ANIMATION_CLOSE);
        }

        public void OnCarReachedLimit(UbercityGatesCar car)
        {
            // Clearing this lets Update count toward the next spawn.
            _currentCar = null;
        }

        /// <summary>
        /// World x the cars drive to; each car reads it on every physics step while it continues.
        /// </summary>
        public float EndLimit => _endLimit.position.x;

        private void OnBarrelAnimationFinished(SpriteAnimator spriteAnimator, SpriteAnimator.Animation endedAnimation)
        {
            switch (endedAnimation.name)
            {
                case BARREL_ANIMATION_OPEN:
                    // The laser must finish opening before the police bot waves the car on.
                    policeBotAnimator.Play(POLICE_BOT_ANIMATION_GO_AHEAD);
                    break;
                case BARREL_ANIMATION_CLOSE:
                    // After closing, the laser returns to its idle animation.
                    _barrelAnimator.Play(BARREL_ANIMATION_IDLE);
                    break;
            }
        }
        
        private void OnPoliceBotAnimationFinished(SpriteAnimator spriteAnimator, SpriteAnimator.Animation endedAnimation)
        {
            // Only the go-ahead animation releases the car; the end of any other animation is
            // ignored.
            if (endedAnimation.name != POLICE_BOT_ANIMATION_GO_AHEAD) return;
            
            // Needs _currentCar to be set, which holds because this chain starts from that car
            // reaching the barrier.
            _currentCar.CanContinueAfterBarrel();
            policeBotAnimator.Play(POLICE_BOT_ANIMATION_IDLE);
        }
        
        private void OnPoliceBotAnimationTrigger(int frame, SpriteAnimator.AnimationTrigger animationTrigger)
        {
            // The scanner sound starts on a named frame trigger inside the go-ahead animation, not
            // on its first frame.
            if (animationTrigger.stringValue != "IdleTonfaStarts") return;

            policeBotSoundId = AudioService.PlaySound(policeBotScannerSoundEvent, policeBotAnimator.gameObject);
        }
    }
}
