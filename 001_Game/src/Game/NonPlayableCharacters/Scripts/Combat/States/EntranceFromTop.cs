/*
 * Child state machine for an NPC entering by dropping from above. Entering switches to the Falling
 * substate; an animation event at touchdown plays the landing sound, broadcasts a Character_Land
 * event with position, facing and character, and switches to Landing; a second animation event
 * notifies the root NPC machine and sends the combat machine to SeekingTarget. Configure calls
 * pass their dependencies through the whole child hierarchy, and any added substate that accepts
 * this machine is handed it.
 */
using Game.Scripts.Components.ClipAnimators;
using TMPro;
using UnityEngine;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    using Game.Combat;
    using Game.Combat.Common;
    using Game.Combat.Common.Extensions.StateMachineMB;
    using ElreZo.StateMachine;

    public class EntranceFromTop : StateMachineMB, IConfigurable<IClipAnimator>, IConfigurable<Selector>
    {
        private Selector _selector;
        /// <summary>
        /// One event object is reused for every landing; its properties are overwritten before each
        /// notification.
        /// </summary>
        private readonly Game.Events.Land _landEvent = new Game.Events.Land();
        
        /// <summary>
        /// Used to initialize the state machine
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            // Must be set before base.Initialize so that the base treats this machine as a child.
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

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);

            // Handing itself over lets substates call back into this machine, for example through
            // the landing events.
            if (state is IConfigurable<EntranceFromTop> configurable)
                configurable.Configure(this);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            SetCurrentState("Falling", true);
        }

        /// <summary>
        /// This method should be called using an animation event.
        /// </summary>
        public void OnLandStarted()
        {
            Services.Audio.AudioService.PlaySound("SFX_JumpLand");
            _landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
            Outriders.Events.EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
            Services.Audio.AudioService.PlaySound("SFX_JumpLand");

            SetCurrentState("Landing", true);
        }

        /// <summary>
        /// This method should be called using an animation event.
        /// </summary>
        public void OnLandFinished()
        {
            (_selector.RootStateMachine as global::NonPlayableCharacters.NpcFSM)?.TriggerMessage("OnAppearedFromTopLanded");
            // The message goes only to a root machine of type NpcFSM, while the switch to
            // SeekingTarget happens in every case.
            _selector.CombatStateMachine.SetCurrentState("SeekingTarget");
        }
    }
}
