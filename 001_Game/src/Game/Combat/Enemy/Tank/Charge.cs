/*
 * Runs a tank charge. After a half-second red flash as wind-up, the tank rushes toward a point
 * short of the target at speed 12, then hands over to ChargeAttack. The brain, selector and clip
 * animator are injected through the Configure overloads before the state is entered. The
 * destination is fixed on entry, so a moving target does not redirect the charge.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Enemy.Tank
{
    public class Charge : State, IConfigurable<INpcCombatBrain>, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;

        private Vector3      _destinationPos;
        private IClip _chargeClip;
        private FlashHandler _flash;

        public void Configure(INpcCombatBrain brain) { _brain = brain; }
        /// <summary>
        /// The Charge clip is cached when the animator is injected.
        /// </summary>
        public void Configure(IClipAnimator clipAnimator) { _clipAnimator = clipAnimator; _chargeClip = clipAnimator.GetClipByName("Charge"); }
        public void Configure(Selector dependency) { _selector = dependency; }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            GameObject targetObject = _brain.GetTarget();

            _selector.FaceTo(targetObject.transform);

            // A target within 8 units is charged in place. Otherwise the destination stops 8 units
            // short of the target, on the tank's side along its facing direction. Example: with
            // FacingDir 1 and the target at x 20, the destination is x 12.
            if(Vector3.Distance(targetObject.transform.position, _selector.Position) <= 8)
                _destinationPos = _selector.Position;
            else
                _destinationPos = targetObject.transform.position + new Vector3(8 * -_selector.FacingDir, 0);

            // A new red flash is created on every entry and stopped in PerformExit.
            _flash = new FlashHandler(_selector.SpriteRenderer, Color.red);
            _flash.Flash(.2f);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            // Keeps the tank turned toward the destination, except once their x positions match.
            if (!Mathf.Approximately(_destinationPos.x, _selector.Position.x))
                Facing.To(_selector.Transform, _destinationPos);

            // During the first half second only the flash advances and the tank does not move.
            if (TimeSinceStarted < .5f)
            {
                _flash.Update(Entities.Services.Time.TimeService.DeltaTime);
                return;
            }

            _clipAnimator.PlayAnimation(_chargeClip);

            float speed = Movement.MoveTo(_selector.Transform, _destinationPos, 12f);

            // The charge ends when the tank is near the destination or after 3 seconds, whichever
            // comes first, and continues in ChargeAttack.
            if (Movement.IsNear(_selector.Transform, _destinationPos, speed) || TimeSinceStarted > 3)
            {
                StateMachine().SetCurrentState("ChargeAttack");
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();

            _flash.Stop();
        }

        /// DEBUG
        private void OnDrawGizmos()
        {
            if (!Active)
                return;

            Gizmos.color = Color.black;
            Gizmos.DrawSphere(_destinationPos, .5f);
        }
    }
}
