/*
 * Trap element that owns one Saw instance. Prepare spawns the saw stopped at spawnPosition and
 * slides it toward preparedPosition. Toggle(true) launches it from there toward a point 100 units
 * below preparedPosition; Toggle(false) and disabling the emitter deactivate it. LoadComponents
 * creates the saw and state machine lazily and every entry point calls it first, so the calls work
 * in any order relative to Awake. Toggles in the first two seconds of the emitter's updated time
 * are ignored.
 */
using Game.Combat.Common.Elements.EnvironmentTrap;
using Game.Scenario.Common.SawTrap;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scenario.Common.SawTrap
{
    public class SawEmitter : TrapElement
    {
        public GameObject sawPrefab;
        public Transform spawnPosition;
        public Transform preparedPosition;

        private InlineFsm _fsm;
        private Saw _saw;
        private float _aliveTime;

        /// <summary>
        /// Going through this property guarantees the FSM and saw exist before any state change.
        /// </summary>
        private InlineFsm fsm
        {
            get
            {
                LoadComponents();
                return _fsm;
            }
        }

        private void Awake()
        {
            LoadComponents();
        }

        private void OnDisable()
        {
            LoadComponents();

            _saw.Deactivate();
        }

        private void LoadComponents()
        {
            // The guard keeps the saw from being instantiated more than once.
            if (_fsm != null)
            {
                return;
            }
            
            _fsm = new InlineFsm();
            _fsm.AddState(new Preparing(this));
            _fsm.AddState(new Launching(this));

            // The saw is a child of the emitter, placed at its origin and hidden until Prepare or
            // Toggle shows it.
            var go = Instantiate(sawPrefab, transform);
            go.transform.localPosition = Vector3.zero;

            _saw = go.GetComponent<Saw>();
            _saw.Deactivate();
        }

        private void Update()
        {
            // Clamped at 10 seconds; Toggle only compares it against 2.
            _aliveTime = Mathf.Min(10, _aliveTime + Time.deltaTime);
        }

        private void FixedUpdate()
        {
            fsm.FixedUpdate();
        }

        public override void Prepare()
        {
            fsm.SetCurrentState(Preparing.NAME);
        }

        public override void Toggle(bool status)
        {
            LoadComponents();
            if (_aliveTime < 2f)
            {
                return;
            }
            
            if (status)
            {
                fsm.SetCurrentState(Launching.NAME);
            }
            else
            {
                _saw.Deactivate();
            }
        }

        private class Preparing : InlineFsm.State
        {
            public const string NAME = "Preparing";

            public Preparing(SawEmitter sawEmitter)
            {
                Name = NAME;

                OnEnter = fsm => { sawEmitter._saw.SpawnStopped(sawEmitter.spawnPosition.position); };

                OnFixedUpdate = fsm =>
                {
                    var sawTransform = sawEmitter._saw.transform;
                    // A fixed 2 units per second, independent of the saw's own speed.
                    var step = 2f * Time.fixedDeltaTime;
                    var position = sawEmitter.preparedPosition.position;
                    sawTransform.position = Vector3.MoveTowards(sawTransform.position, position, step);
                };
            }
        }

        private class Launching : InlineFsm.State
        {
            public const string NAME = "Launching";

            public Launching(SawEmitter sawEmitter)
            {
                Name = NAME;

                OnEnter = fsm =>
                {
                    var preparedPosition = sawEmitter.preparedPosition;
                    // The target is 100 units below; at the default speed of 20 the trip takes 5
                    // seconds, within the saw's default 10-second lifetime.
                    var traveledFarBelow = preparedPosition.position - new Vector3(0, 100);

                    sawEmitter._saw.Launch(traveledFarBelow);
                };
            }
        }
    }
}
