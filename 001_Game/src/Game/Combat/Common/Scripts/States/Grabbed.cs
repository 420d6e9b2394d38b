/*
 * Nested NPC state machine for being held by a grabber. Entry reads the IGrabber from the bundle
 * and starts the Idle child and a release countdown; exit forces the grabber to let go. The
 * countdown runs only while idle and restarts whenever the Hurt child is entered, so repeated hits
 * keep the character held longer.
 */
using Entities.Services.Time;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Grabbing;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.States
{
    public class Grabbed : StateMachineMB,
        IConfigurable<Selector>,
        IConfigurable<INpcCombatBrain>,
        IConfigurable<IClipAnimator>
    {
        public static class States
        {
            public const string IDLE = "Idle";
            public const string HURT = "Hurt";
        }
        
        public float totalTimeToRelease = 2f;
        [Tooltip("If this not set, the default sound will be played")]
        public AK.Wwise.Event onGrabbedSoundEvent;

        private IClipAnimator _clipAnimator;
        private Selector _selector;
        private IGrabber _grabber;
        private float _timeToRelease;
        private INpcCombatBrain _brain;

        public void Configure(Selector selector)
        {
            _selector = selector;
            this.ConfigureHierarchy(selector);
        }

        public void Configure(INpcCombatBrain brain)
        {
            _brain = brain;
            this.ConfigureHierarchy(brain);
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            this.ConfigureHierarchy(dependency);
        }

        public override void OnBeforeStateChange(string oldStateName, string newStateName)
        {
            base.OnBeforeStateChange(oldStateName, newStateName);
            if (newStateName == States.HURT)
            {
                _timeToRelease = totalTimeToRelease;
            }
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _timeToRelease = totalTimeToRelease;
            // Cliff overlap checks on the feet are off while the character is held and are
            // restored on exit.
            _selector.Feet.checkCliffOverlap = false;
            PlaySoundEvent();
            SetCurrentState(States.IDLE);
            // The bundle's object must be an IGrabber. Otherwise _grabber is null, and the release
            // check in PerformUpdate throws once the timer runs out.
            _grabber = bundle.GetObject() as IGrabber;
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (currentStateName == States.IDLE)
            {
                _timeToRelease -= TimeService.DeltaTime;
            }
            // Example: with a total of 2 seconds, after 2 idle seconds the grabber is asked to
            // release. If it refuses, it is asked again on each update, and only when it agrees is
            // the brain told OnBeReleased.
            if (_timeToRelease <= 0 && _grabber.OnRequestedRelease())
            {
                _brain.OnBeReleased();
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _grabber?.OnRequestForceRelease();
            _selector.Feet.checkCliffOverlap = true;
            _grabber = null;
            UnsetCurrentState();
        }

        private void PlaySoundEvent()
        {
            // Uses the configured Wwise event when it is valid, and the SFX_Grab sound otherwise,
            // played on the selector's object.
            Services.Audio.AudioService.PlaySound(onGrabbedSoundEvent.IsValid() ? onGrabbedSoundEvent.Name : "SFX_Grab", _selector.gameObject);
        }
    }
}
