/*
 * Drives one pooled car through the gate. A small state machine first moves it right at 4 units
 * per second until it is 15 units short of the laser, then stops it and reports to its flow
 * handler. Later the handler calls CanContinueAfterBarrel. The car then moves at 16 units per
 * second and reports once when it is 15 units past the laser. At the handler's end limit it stops
 * the engine sound, hides itself and reports again. Between the two states no state is set, so the
 * car stands still, and the engine sound's speed parameter gets the distance moved on each physics
 * step.
 */
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;
using Services.Audio;

namespace Game.Scenario.UberCity.Gates
{    
    public class UbercityGatesCar : MonoBehaviour
    {
        /// <summary>
        /// Its numeric value is built into the animation names, so TWO plays Car2Run and Car2Idle.
        /// </summary>
        public enum Type
        {
            ONE = 1,
            TWO = 2,
            THREE = 3
        }

        public Type carType = Type.ONE;
        /// <summary>
        /// Reference point for the barrier checks, made 15 units before and after its x.
        /// </summary>
        public Transform laserTr;
        
        /// <summary>
        /// Id of the running engine sound; 0 means none, which StopSound relies on.
        /// </summary>
        private uint soundId;
        
        private class Appear : InlineFsm.State
        {
            public const string NAME = "CAR_APPEAR";

            public Appear(UbercityGatesCar car, SpriteAnimator spriteAnimator, Transform laserTr)
            {
                Name = NAME;
                var tr = car.transform;

                OnEnter = fsm =>
                {
                    car.PlaySound();
                    spriteAnimator.Play($"Car{(int) car.carType}Run");
                };
                
                OnFixedUpdate = fsm =>
                {
                    // Example: with the laser at x 40 the car stops once it passes x 25; the check
                    // runs before moving, so it can stop up to one step past that point.
                    if (tr.position.x > laserTr.position.x - 15)
                    {
                        car.SetSpeedAudioParameter(0);
                        spriteAnimator.Play($"Car{(int)car.carType}Idle");
                        car.BarrelReached();
                        return;
                    }
                    
                    var origin = tr.position;
                    // The target is far ahead, so MoveTowards always moves the full step along +x.
                    var destination = origin + new Vector3(100f, 0);
                    
                    // At a 0.02 second step this is 0.08 units per step, or 4 units per second.
                    var speedAmount = 4f * Time.fixedDeltaTime;
                    tr.position = Vector3.MoveTowards(origin, destination, speedAmount);

                    // The parameter receives the distance per step, not units per second.
                    car.SetSpeedAudioParameter(speedAmount);
                };
            }
        }

        private class ContinueAfterBarrel : InlineFsm.State
        {
            public const string NAME = "CONTINUE_AFTER_BARREL";

            /// <summary>
            /// Reset on each entry so the passed report fires only once per run through the
            /// barrier.
            /// </summary>
            private bool _barrelPassedNotified;
            
            public ContinueAfterBarrel(UbercityGatesCar car, SpriteAnimator spriteAnimator, Transform laserTr)
            {
                Name = NAME;
                var tr = car.transform;

                OnEnter = fsm =>
                {
                    spriteAnimator.Play($"Car{(int)car.carType}Run");
                    _barrelPassedNotified = false;
                };

                OnFixedUpdate = fsm =>
                {
                    if (!_barrelPassedNotified && tr.position.x > laserTr.position.x + 15)
                    {
                        _barrelPassedNotified = true;
                        car.BarrelPassed();
                    }
                    
                    var origin = tr.position;
                    var destination = origin + new Vector3(100f, 0);
                    // Four times the approach speed: 0.32 units per 0.02 second step.
                    var speedAmount = 16f * Time.fixedDeltaTime;
                    tr.position = Vector3.MoveTowards(origin, destination, speedAmount);
                    
                    car.SetSpeedAudioParameter(speedAmount);
                    
                    // The car keeps driving until its x reaches the end limit read from the
                    // handler.
                    if (tr.position.x < car.EndLimit) return;
                    
                    // Unsetting first means this state takes no further steps before the car is
                    // hidden.
                    fsm.UnsetState();
                    car.StopSound();
                    car.OnLimitReached();
                };
            }
        }

        private Transform _tr;
        private InlineFsm _fsm;

        private ICarFlowHandler _flowHandler;
        private SpriteAnimator _spriteAnimator;

        /// <summary>
        /// Valid only after Spawn has set the handler.
        /// </summary>
        private float EndLimit => _flowHandler.EndLimit;

        /// <summary>
        /// Spawn needs _tr and _fsm, and Awake runs only while the object is active, so the car
        /// must start active; it then hides itself here until it is spawned.
        /// </summary>
        private void Awake()
        {
            _tr = transform;
            _fsm = new InlineFsm();

            _spriteAnimator = _tr.Find("Sprite").GetComponent<SpriteAnimator>();

            _fsm.AddState(new Appear(this, _spriteAnimator, laserTr));
            _fsm.AddState(new ContinueAfterBarrel(this, _spriteAnimator, laserTr));
            
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // Covers hiding by any path; the 0 check in StopSound makes a repeated stop harmless.
            StopSound();
        }

        public void Spawn(ICarFlowHandler flowHandler, Vector3 position)
        {
            _flowHandler = flowHandler;
            _tr.position = position;   
            gameObject.SetActive(true);

            // Entering Appear starts the engine sound and the run animation.
            _fsm.SetCurrentState(Appear.NAME, false);
        }

        /// <summary>
        /// Called by the handler after the police bot finishes waving the car on.
        /// </summary>
        public void CanContinueAfterBarrel ()
        {
            _fsm.SetCurrentState(ContinueAfterBarrel.NAME, false);
        }
        
        private void FixedUpdate()
        {
            // The states move the car in OnFixedUpdate, so movement follows the physics step.
            _fsm.FixedUpdate();  
        }

        private void PlaySound()
        {
            soundId = AudioService.PlaySound("SFX_UberCityGates_Car", gameObject);
        }
        
        private void StopSound()
        {
            if (soundId != 0)
                AudioService.StopSound(soundId);
            soundId = 0;
        }

        private void SetSpeedAudioParameter(float speed)
        {
            AudioService.SetParameterFor("UberCityGates_Car_Speed", speed, gameObject);
        }

        private void BarrelReached()
        {
            // Unsetting stops movement while the car waits at the barrier.
            _fsm.UnsetState();
            _flowHandler.OnBarrelReached(this);
        }

        private void BarrelPassed()
        {
            _flowHandler.OnBarrelPassed(this);
        }

        private void OnLimitReached()
        {
            _fsm.UnsetState();
            // Hiding triggers OnDisable, which stops any sound still playing.
            gameObject.SetActive(false);
            _flowHandler.OnCarReachedLimit(this);
        }
    }
}
