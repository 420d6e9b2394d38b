/*
 * Connects the Shield component to the common NPC combat state machine for the shield-carrying
 * Viking. Initialize wraps the inherited hit handler in ShieldManHitHandler and creates the Brain.
 * State changes hide or show the shield, animation triggers move it, and a break forces the Hurt
 * state. Grabs are refused until the shield breaks, and hits it blocks reach the base class with
 * no damage and no strength.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Viking_ShieldMan.Scripts;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_ShieldMan.Scripts
{
    public class VikingShieldManCombatFsm : NpcCombatFSM
    {
        public BoxCollider2D meleeHitBounds;
        private Shield _shield;
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            
            var seeker = GetComponentInParent<Seeker>();
            var targetDetector = GetComponentInChildren<TargetDetector>();

            // Looked up once, including inactive children, because the shield object can be
            // disabled when Initialize runs again.
            if (_shield == null)
                _shield = _selector.spriteTr.GetComponentInChildren<Shield>(true);
            _hitHandler = new ShieldManHitHandler(_hitHandler, _shield, _selector);
            _brain = new Brain(this, meleeHitBounds , targetDetector, _selector);
            SubscribeToShieldMovementEvents();
            SubscribeToShieldBrokenEvent();
            
            Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector.ConfigureHierarchy<INpcCombatBrain, Seeker>(this, _brain, seeker);
        }

        public override void OnBeforeStateChange(string oldStateName, string newStateName)
        {
            switch (newStateName)
            {
                // Hidden while knocked into the air; on GetUp, Enable reactivates it, which
                // through Shield.OnEnable also restores full durability unless the shield is
                // broken.
                case "HurtInTheAir":
                    _shield.Disable();
                    break;
                case "GetUp":
                    _shield.Enable();
                    break;
            }
        }

        private void SubscribeToShieldMovementEvents()
        {
            _clipAnimator.AddTriggerListener(OnMoveShieldTriggerReceived);
        }

        private void SubscribeToShieldBrokenEvent()
        {
            // Cleared first so repeated Initialize calls leave a single break subscription.
            _shield.onBreak = null;
            _shield.onBreak += OnShieldIsBroken;
        }

        private void OnMoveShieldTriggerReceived(ref TriggerCallback triggerCallback)
        {
            // The trigger's vector is applied as the shield's local position; other trigger names
            // are ignored.
            if (triggerCallback.strValue == "Viking_Move_Shield")
                _shield.MoveTo(triggerCallback.vector3Value);
        }

        private void OnShieldIsBroken(int hitDirection)
        {
            
            // The hit direction is passed to the Hurt state as a float in the bundle.
            var dataBundle = DataBundle.Create()
                .PutFloat(hitDirection);
            stateMachine.SetCurrentState("Hurt", dataBundle);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }

        private void OnDrawGizmosSelected() => _brain?.DrawGizmosSelected();

        public override bool OnGrab(Game.Combat.Grabbing.IGrabber grabber)
        {
            // The base grab logic runs only once the shield is broken.
            return _shield.IsBroken && base.OnGrab(grabber);
        }

        public override void OnRelease()
        {
            if (currentStateName.Equals("Grabbed"))
                _brain.OnBeReleased();
        }

        public override HitResult OnHit(HitDescriptor hit)
        {
            var hitCanSkipShield = ShieldManHitHandler.HitCanSkipShield(_shield, ref hit);
           
            if (hitCanSkipShield)
            {
                _shield.Break();
                return base.OnHit(hit);
            }
            // Blocked hit: still passed on so the base can react, but with zero damage and never
            // strong.
            hit.damage = 0;
            hit.isStrong = false;
            return base.OnHit(hit);
        }

        public override void Resurrect()
        {
            base.Resurrect();
            _shield.Reset();
        }
    }
}
