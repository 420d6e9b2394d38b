/*
 * Runs the exploding Viking's combat, driven mostly by animation events. Initialize builds the
 * Brain and a red flash handler and re-subscribes to the clip animator's trigger and finish
 * events. On first initialization only, it also registers the blink sound for PrepareExplosion.
 * Triggers play the pointing sound, toggle the flash and cast the explosion; the end of the
 * Exploding animation kills the character instantly.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Grabbing;
using Game.Events;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Pathfinding;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.NonPlayableCharacters.Viking_TechnoExploder.Scripts
{
    public class TechnoExploderCombatFSM : NpcCombatFSM
    {
        /// <summary>
        /// Damage given to the explosion cast, limited to 1 through 12 in the inspector.
        /// </summary>
        [Range(1, 12)] public int explosionDamage = 6;
        /// <summary>
        /// Only its size is used; the explosion is centred on the character's position.
        /// </summary>
        public BoxCollider2D explosionArea;

        private readonly NpcDeath _event = new NpcDeath();

        private System.Action _unsubscribeFromAnimationListener;
        private System.Action _unsubscribeFromAnimationFinished;
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            // Read before the base call so the check below reflects whether this instance was
            // initialized before this call.
            var initialized = this._alreadyInitialized;
            base.Initialize(parent, objectTr);
            
            var seeker = GetComponentInParent<Seeker>();
            var targetDetector = GetComponentInChildren<TargetDetector>();
            _brain = new Brain(this, _selector, targetDetector);
            _flashHandler = new FlashHandler(_selector.SpriteRenderer, Color.red);
            _event.SetProperties(_selector.RootStateMachine as global::NonPlayableCharacters.NpcFSM);

            // Each Add call returns an unsubscribe action; running the previous one first keeps
            // repeated Initialize calls from stacking duplicate listeners.
            _unsubscribeFromAnimationListener?.Invoke();
            _unsubscribeFromAnimationListener = _clipAnimator.AddTriggerListener(OnAnimationTrigger);
            _unsubscribeFromAnimationFinished?.Invoke();
            _unsubscribeFromAnimationFinished = _clipAnimator.AddOnFinishListener(OnAnimationFinished);

            // The state callback has no unsubscribe action, so it is added on first initialization
            // only.
            if (!initialized){
                stateMachine.AddCallbackForStateStarted(Brain.PREPARE_EXPLOSION,
                    ()=> AudioService.PlaySound("SFX_Vikings_TechnoExploder_Blink"));
            }
            Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector.ConfigureHierarchy<INpcCombatBrain, Seeker>(this, _brain, seeker);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Stops any flash left over from a previous explosion sequence when the machine is
            // entered.
            _flashHandler.Stop();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }

        private void OnDrawGizmosSelected() => _brain?.DrawGizmosSelected();

        /// <summary>
        /// This character can never be grabbed.
        /// </summary>
        public override bool OnGrab(IGrabber grabber) => false;

        public override void OnRelease()
        {
            if (currentStateName.Equals("Grabbed"))
                _brain.OnBeReleased();
        }
        
        private void OnAnimationTrigger(ref TriggerCallback triggerCallback)
        {
            var triggerStr = triggerCallback.strValue;
            switch (triggerStr)
            {
                case "Pointing":
                    Point();
                    break;
                
                case "PreExplosionFlash":
                    // The trigger's bool starts the red flash when true and stops it when false.
                    Flash(triggerCallback.boolValue);
                    break;
                
                case "PerformExplosion":
                    Explode();
                    break;
            }
        }

        private static void Point() => AudioService.PlaySound("SFX_Vikings_TechnoExploder_Point");

        private void Flash(bool value)
        {
            if (value)
                _flashHandler.ManualFlash(1f, Color.red);
            else
                _flashHandler.Stop();
        }

        private void Explode()
        {
            Explosion.Cast("TechnoExploding", _selector.Position, explosionArea.size, explosionDamage, _selector.HitReceiver);
            AudioService.PlaySound("SFX_Vikings_TechnoExploder_Explode");
            // The character's own hit receiver is switched off right after the blast, while the
            // Exploding animation plays out.
            _selector.HitReceiver.Disable(true);
        }

        private void OnAnimationFinished(string finishedAnimationName)
        {
            // Only the end of the Exploding animation kills; other finished animations are
            // ignored.
            if (finishedAnimationName != "Exploding") return;
            InstantKill();
        }
    }
}
