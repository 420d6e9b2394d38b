/*
 * Child state machine for an NPC entering by jumping in from behind. Entering records a starting
 * point, turns off hit reception and the shadow, and switches to Jumping; reaching the top
 * switches to Falling and restores the shadow; reaching the landing position plays the landing
 * sound, broadcasts Character_Land and switches to Landing; finishing the landing notifies the
 * root NPC machine and sends the combat machine to SeekingTarget. Exiting turns hit reception back
 * on and clears sprite masking. Dependencies are passed through the child hierarchy, and substates
 * that accept this machine are handed it.
 */
using Game.Scripts.Components.ClipAnimators;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    using Game.Combat;
    using Game.Combat.Common;
    using Game.Combat.Common.Extensions.StateMachineMB;
    using Game.NonPlayableCharacters.Spawning;
    using ElreZo.StateMachine;
    using UnityEngine;

    public class EntranceJumpFromBehind : StateMachineMB, IConfigurable<IClipAnimator>, IConfigurable<Selector>,
        IConfigurable<SpawningState>
    {
        private readonly Game.Events.Land _landEvent = new Game.Events.Land();
        
        /// <summary>
        /// Set again on every entry from the spawning state's vector, or from the current position
        /// when that vector is zero.
        /// </summary>
        public Vector3 StartingPoint { get; private set; }
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private SpawningState _spawningState;
        public bool sendToBackground = true;

        /// <summary>
        /// Used to initialize the state machine
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            isRootMachine = false; //Child statemachine to Framework
            base.Initialize(parent, objectTr);
        }

        public void Configure(IClipAnimator dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(SpawningState dependency)
        {
            // Only stored for PerformEnter; unlike the other dependencies, it is not passed to the
            // child hierarchy.
            _spawningState = dependency;
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);

            if (state is IConfigurable<EntranceJumpFromBehind> configurable)
                configurable.Configure(this);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // A spawning vector exactly at the origin counts as unset, so the NPC starts from
            // wherever it stands.
            StartingPoint =
                _spawningState.vector3Value == Vector3.zero ? _selector.Position : _spawningState.vector3Value;
            // Hits stay disabled through jumping, falling and landing until PerformExit turns them
            // back on.
            _selector.HitReceiver.Disable();
            _selector.Shadow.Disable();
            SetCurrentState("Jumping", true);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _selector.HitReceiver.Enable();
            // Exiting leaves the sprite unmasked, whatever masking was in effect during the jump.
            _selector.SpriteRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        public void OnTopReached()
        {
            SetCurrentState("Falling");
            // The shadow, turned off on entry, comes back once the apex is reached.
            _selector.Shadow.Enable();
        }

        public void OnLandPositionReached()
        {
            Services.Audio.AudioService.PlaySound("SFX_JumpLand");
            _landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
            Outriders.Events.EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
            Services.Audio.AudioService.PlaySound("SFX_JumpLand");

            SetCurrentState("Landing");
        }

        public void OnLandFinished()
        {
            (_selector.RootStateMachine as global::NonPlayableCharacters.NpcFSM)?.TriggerMessage(
                "OnAppearedJumpingFromBehind");

            // The combat machine moves to SeekingTarget whether or not the root machine is an
            // NpcFSM.
            _selector.CombatStateMachine.SetCurrentState("SeekingTarget");
        }
    }
}
