/*
 * Boss state that sends the boss off the top of the screen. On enter it sets a target straight
 * above the boss, 5 units over the top screen bound. It then plays "JumpUp", stops the shadow
 * mimicking the boss and fades the shadow's alpha to 0 over 0.4 seconds. It also plays the jump
 * music and sound and raises a strong-step at the take-off point. Each update moves the sprite
 * transform, not the selector root, toward that target, and reports JumpUpDone to the connector
 * once it is within 0.1.
 */
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Services.Audio;

namespace Game.Characters.RussianBoss.Combat.States.BulletRainStates
{
    public class JumpUp : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<BulletRainConnector>,
        IConfigurable<IRussianBossEvents>
    {
        Selector _selector;
        IClipAnimator _clipAnimator;
        IClip _clip;

        BulletRainConnector _connector;
        IRussianBossEvents _events;

        Vector3 _destinationPos;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            Vector3 currentPosition = _selector.Transform.position;
            Vector3 destinationPos = currentPosition;
            // Keeps x and z and replaces only y; with a top bound of 10 the target y is 15.
            _destinationPos = new Vector3(destinationPos.x, ScreenBounds.Get().top + 5, destinationPos.z);

            _clipAnimator.PlayAnimation(_clip);

            _selector.Shadow.SetMimicStatus(false);

            // DOTween animates through the getter and setter lambdas, so the shadow fades from
            // whatever alpha it has now.
            DOTween.To(() => _selector.Shadow.GetAlpha(), (f) => { _selector.Shadow.SetAlpha(f); }, 0, 0.4f);
            
            AudioService.PlaySound("MUS_Russian_SkyJump");
            AudioService.PlaySound("SFX_Russian_SkyJump");
            this._events.OnStrongStep(currentPosition);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            Transform spriteTr = _selector.spriteTr;
            // Speed grows 5 per rage level: rage 0 gives 60 and rage 2 gives 70.
            float speed = 60f + RussianBossCombatFSM.RageLevel * 5;

            Movement.MoveTo(
                spriteTr,
                _destinationPos,
                speed,
                Movement.Restriction.None
            );

            // The check runs on every update, so JumpUpDone is sent again on each frame the sprite
            // stays near the target.
            if (Movement.IsNear(spriteTr, _destinationPos, 0.1f))
            {
                _connector.JumpUpDone();
            }
        }

        public void Configure(Selector dependency)
        {
            this._selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            this._clipAnimator = dependency;
            // No finish listener is added; leaving this state depends only on reaching the target.
            _clip = dependency.GetClipByName("JumpUp");
        }

        public void Configure(BulletRainConnector dependency)
        {
            this._connector = dependency;
        }

        public void Configure(IRussianBossEvents dependency)
        {
            this._events = dependency;
        }
    }
}
