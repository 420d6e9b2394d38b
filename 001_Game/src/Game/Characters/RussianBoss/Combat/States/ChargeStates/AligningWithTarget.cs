/*
 * Moves the boss vertically onto the player's row before a charge. On enter it plays "JumpDown"
 * and takes a single snapshot of the player's y as the destination, keeping the boss's own x and
 * z. It then raises a strong-step at the start point and turns the boss toward the player. Each
 * update moves the selector transform toward that fixed point at speed 40. Once within 0.1, it
 * calls AlignmentDone on the charge listener.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.ChargeStates
{
    public class AligningWithTarget : State,
        IConfigurable<IChargeListener>,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<IRussianBossEvents>
    {
        IChargeListener _chargeAlignmentListener;
        Vector3 _destinationPos;
        Selector _selector;
        IClipAnimator _clipAnimator;
        IRussianBossEvents _events;

        IClip _clip;
        
        public void Configure(IChargeListener dependency)
        {
            _chargeAlignmentListener = dependency;
        }
        
        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = dependency.GetClipByName("JumpDown");
        }

        public void Configure(IRussianBossEvents dependency)
        {
            _events = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            this._clipAnimator.PlayAnimation(this._clip);

            Vector3 selectorPos = _selector.Transform.position;
            Vector3 playerPos = SelectorsManager.Player.transform.position;
            
            // The boss at (5, 2, 0) and the player at y -1 give a destination of (5, -1, 0); later
            // player movement is not tracked.
            _destinationPos = new Vector3(selectorPos.x, playerPos.y, selectorPos.z);
            this._events.OnStrongStep(selectorPos);
            // Facing is decided once, on enter, and is not updated while moving.
            _selector.FaceTo(playerPos);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            Movement.MoveTo(
                _selector.Transform,
                _destinationPos,
                40f,
                Movement.Restriction.None
            );

            // Because x and z never change, this distance is in practice the remaining vertical
            // gap.
            if (Vector3.Distance(_selector.Transform.position, _destinationPos) > 0.1f)
            {
                return;
            }

            // Sent on every update while within range, until the listener leaves this state.
            _chargeAlignmentListener.AlignmentDone();
        }
    }
}
