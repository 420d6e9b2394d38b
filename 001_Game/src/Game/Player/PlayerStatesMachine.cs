/*
 * Top-level player state machine that switches between exploration, combat and bike riding.
 * Initialize only stores its arguments; the base initialization and component injection wait until
 * InitFunction is called. Properties reach sub-machines and components by searching the hierarchy
 * by path on each access. Every late update resets the object's position.
 */
using Game.Combat.Player;
using ElreZo.StateMachine;
using UnityEngine;


namespace Game.Player
{
    public class PlayerStatesMachine : StateMachineMB
    {
        private IState initParent;
        private Transform initObjectTr;

        private global::NonPlayableCharacters.NpcFSM.OnMessage _onMessage;

        public bool IsExploring => currentStateName.Equals("Exploration");

        public bool IsCombating => currentStateName.Equals("Combat");

        public GameCharacter Character => GetComponent<GameCharacter>();

        public Rigidbody2D RigidBody2D => GetComponent<Rigidbody2D>();

        /// <summary>
        /// Each access repeats Find and GetComponent on a literal path, so renaming a child under
        /// States breaks these lookups.
        /// </summary>
        public BikeRide BikeFightFSM => transform.Find("States/BikeRide").GetComponent<BikeRide>();

        public RastCombat CombatFSM => transform.Find("States/Combat").GetComponent<RastCombat>();

        public PlayerExploreStatesManager ExploreFSM =>
            transform.Find("States/Exploration").GetComponent<PlayerExploreStatesManager>();

        public MeleeFSM MeleeFSM => transform.Find("States/Combat/States/Melee").GetComponent<MeleeFSM>();

        public IBulletCollection BulletCollection =>
            transform.Find("States/Combat/States/Shooting").GetComponent<ShootingFSM>();

        public InteractiveSensor InteractiveSensor =>
            transform.Find("States/Exploration/Rast/InteractiveSensor").GetComponent<InteractiveSensor>();

        /// <summary>
        /// The base initialization is deferred; nothing is set up until InitFunction runs with
        /// these stored values.
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            initParent = parent;
            initObjectTr = objectTr;
        }

        public override void PerformLateUpdate()
        {
            base.PerformLateUpdate();
            FreezePosition();
        }

        public void InitFunction()
        {
            base.Initialize(initParent, initObjectTr);
            // Injects the GameCharacter into the hierarchy only after the base initialization has
            // run.
            Combat.Common.Extensions.StateMachineMB.ComponentInjector.ConfigureHierarchy(this, Character);
        }

        public void SetExplorationMode() => SetCurrentState(States.EXPLORATION);

        /// <summary>
        /// notify goes into the bundle for the Combat state; restartIfAlreadyInCombat is passed to
        /// SetCurrentState.
        /// </summary>
        public void SetCombatMode(bool notify = true, bool restartIfAlreadyInCombat = false) =>
            SetCurrentState(States.COMBAT, DataBundle.Create().PutBoolean(notify), restartIfAlreadyInCombat);

        public void SetBikeFightMode() => SetCurrentState(States.BIKEFIGHT);

        public void StartListenMessages(global::NonPlayableCharacters.NpcFSM.OnMessage messageListener) =>
            _onMessage += messageListener;

        public void StopListeningMessages(global::NonPlayableCharacters.NpcFSM.OnMessage messageListener) =>
            _onMessage -= messageListener;

        internal void TriggerMessage(string message) => _onMessage?.Invoke(message);

        /// <summary>
        /// The local assignment comes last, so the object ends each late update at its parent's
        /// origin.
        /// </summary>
        private void FreezePosition()
        {
            Transform tr = transform;
            tr.position = Vector3.zero;
            tr.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Values must match the child state names; IsExploring and IsCombating compare against the
        /// same strings.
        /// </summary>
        public static class States
        {
            public const string COMBAT = "Combat";
            public const string EXPLORATION = "Exploration";
            public const string BIKEFIGHT = "BikeRide";
        }
    }
}
