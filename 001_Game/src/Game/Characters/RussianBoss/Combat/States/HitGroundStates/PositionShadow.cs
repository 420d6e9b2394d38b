/*
 * Boss-in-the-air state in which the shadow chases the player to choose the landing point. On
 * enter it makes the shadow fully opaque, resets the speed to 14 and clears the lock flag. It then
 * picks the player as the target and plays "JumpDown". Each update moves the shadow toward the
 * player at a speed that rises by 2 per second up to 22, which takes about 4 seconds. At the cap,
 * the point is locked, the shadow pulses in scale and then the director is told the landing point
 * is set. Landing sounds play when the state exits.
 */
using DG.Tweening;
using Entities.Services.Time;
using Game.Combat;
using Game.Combat.Common;
using static Game.Combat.Selectors.Pools.Effects;
using Game.Common.Helpers;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using UnityEngine;
using ElreZo.StateMachine;

namespace Game.Characters.RussianBoss.Combat.States.HitGroundStates
{
    public class PositionShadow : State,
    IConfigurable<Selector>,
    IConfigurable<IClipAnimator>,
    IConfigurable<IHitGroundDirector>
    {
        private Transform _target;
        private Selector _selector;

        private const int INITIAL_SPEED = 14;
        private const int MAX_SPEED = 22;

        private float _currentSpeed;
        private bool _landingPointSet;

        private IHitGroundDirector _hitGroundDirector;
        private IClipAnimator _clipAnimator;

        private IClip _clip;

        private Vector3 _shadowDeltaPos;

        public void Configure(Selector dependency)
        {
            this._selector = dependency;
            // The offset is read once at configuration; later changes to the shadow's
            // deltaPosition are not seen.
            this._shadowDeltaPos = this._selector.Shadow.deltaPosition;
        }

        public void Configure(IHitGroundDirector dependency)
        {
            this._hitGroundDirector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            this._clipAnimator = dependency;

            _clip = _clipAnimator.GetClipByName("JumpDown");
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            this._selector.Shadow.SetAlpha(1);
            this._currentSpeed = INITIAL_SPEED;
            this._landingPointSet = false;
            this._target = SelectorsManager.Player.transform;

            _clipAnimator.PlayAnimation(_clip);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            // Once locked, the shadow stays where it is for the rest of the state.
            if (_landingPointSet)
            {
                return;
            }

            // The target is the player position shifted by the shadow's own offset plus 0.3 on x.
            Vector3 pos = (_target.position + _shadowDeltaPos + new Vector3(0.3f, 0));

            Movement.MoveTo(
                this._selector.Shadow.transform,
                pos,
                this._currentSpeed,
                Movement.Restriction.None
                );

            // Starting at 14, one second of updates brings it to 16; Min keeps it from passing 22.
            this._currentSpeed = Mathf.Min(MAX_SPEED, this._currentSpeed + TimeService.DeltaTime * 2f);

            // Truncation keeps any value below 22 at 21 or lower, so this only fires once the
            // speed has hit the cap.
            if ((int) this._currentSpeed == MAX_SPEED)
            {
                _landingPointSet = true;

                Vector3 initialShadowScale = this._selector.Shadow.transform.localScale;
                Vector3 tweenedScale = initialShadowScale * 1.2f;

                // Two yoyo loops grow the scale to 1.2 times and back to the start over 0.2
                // seconds, and only then notify the director.
                this._selector.Shadow.transform
                    .DOScale(tweenedScale, 0.1f)
                    .SetEase(Ease.Flash)
                    .SetLoops(2, LoopType.Yoyo)
                    .OnComplete(() => { _hitGroundDirector.OnLandingPointSet(); });

            }
        }

        public override void PerformExit()
        {
            base.PerformExit();

            // These play on every exit, whatever caused the state to end.
            AudioService.PlaySound("MUS_Russian_SkyJump_Land");
            AudioService.PlaySound("SFX_Russian_SkyJump_Land");
        }
    }
}
