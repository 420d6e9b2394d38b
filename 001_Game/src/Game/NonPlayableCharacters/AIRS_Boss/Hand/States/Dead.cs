/*
 * Plays the hand's death. The hurt box is disabled, a tween darkens the sprite after a short
 * delay, and each frame the sprite's local position falls toward zero. Landing plays the impact
 * sound and shakes the camera. Completion is reported to the hand only once both the fall and the
 * darkening have finished, in either order.
 */
using Game.Combat;
using Game.Combat.Common;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using ElreZo.StateMachine;
using UnityEngine;
using DG.Tweening;
using Services.Audio;

namespace Game.NonPlayableCharacters.AIRS_Boss.Hand.States
{
    public class Dead : State, IConfigurable<AirsBossHand>
    {
        AirsBossHand _hand;
        Sequence _sequence;
        bool _darkenAnimationFinished;
        bool _inTheGround;

        public AK.Wwise.Event hitGroundEvent;

        public void Configure(AirsBossHand hand)
        {
            _hand = hand;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _darkenAnimationFinished = false;
            _hand.selector.HitReceiver.Disable(true);

            var spritePos = _hand.selector.spriteTr.localPosition;
            // A sprite already at a local height of exactly 0 skips the fall, the impact sound and
            // the shake.
            _inTheGround = spritePos.y == 0;
            _sequence = Darken();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            if (_inTheGround)
                return;

            // The sprite falls at 30 units per second; MoveTowards lands exactly on zero, so the
            // height check below eventually passes.
            var moveSpeed = 30f * Time.deltaTime;

            Transform spriteTr = _hand.selector.spriteTr;
            Vector3 spritePos = spriteTr.localPosition;
            Vector3 nextPos = Vector3.MoveTowards(spritePos, Vector3.zero, moveSpeed);
            spriteTr.localPosition = nextPos;

            if (nextPos.y > 0f)
                return;

            AudioService.PlaySound(hitGroundEvent, _hand.gameObject);
            Combat.Feedback.ShakeCamera(20f, 15f, 0.5f, 1.2f);
            _inTheGround = true;

            // Whichever of the landing and the darkening finishes last is the one that reports
            // completion.
            CheckCompleteCriteriaIsMet();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Killing the tween stops its OnComplete from reporting completion after the state has
            // been left.
            _sequence?.Kill();
            _sequence = null;
        }

        Sequence Darken() => DOTween.Sequence().AppendInterval(.2f).Append(_hand.spriteRenderer.DOColor(new Color(.1f, .1f, .1f, 0.9f), .4f)).OnComplete(() =>
        {
            _darkenAnimationFinished = true;
            CheckCompleteCriteriaIsMet();
        });

        void CheckCompleteCriteriaIsMet()
        {
            if (_darkenAnimationFinished && _inTheGround)
                _hand.OnHandDeadBehaviourDone();
        }
    }
}
