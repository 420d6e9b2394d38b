/*
 * Plays the boss death sequence. On enter it detaches both hands, plays the death sound and builds
 * one DOTween sequence that kills the hands, raises the boss, shakes it, sinks it off screen while
 * darkening, then triggers the scenario explosions. When the sequence completes, it hides the boss
 * object and raises EndDeadEvent. Both Configure overloads must have run before PerformEnter,
 * since the sequence uses both the selector and the combat FSM.
 */
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common;
using Outriders.Events;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts.States
{
    public class Dead : State, IConfigurable<Selector>, IConfigurable<AirsBossCombatFsm>
    {
        public AK.Wwise.Event deadSoundEvent; 
        
        private Selector _selector;
        private AirsBossCombatFsm _combatFsm;
        
        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _combatFsm.leftHand.Detach();
            _combatFsm.rightHand.Detach();

            // 1st - Sound
            AudioService.PlaySound(deadSoundEvent, _selector.gameObject);

            // 2nd - Dead vibration
            DOTween.Sequence()
                .AppendInterval(1.0f)
                .AppendCallback(() =>
                {
                    // Timeline from entering: left hand killed at 1 s, right hand at 2 s, then the
                    // Dying animation and dead explosions at 2.5 s.
                    _combatFsm.leftHand.Kill();
                })
                .AppendInterval(1.0f)
                .AppendCallback(() =>
                {
                    _combatFsm.rightHand.Kill();
                })
                .AppendInterval(0.5f)
                .AppendCallback(() =>
                {
                    _selector.SpriteAnimator.Play("Dying", 0, -1, true);
                    _combatFsm.deadExplosions.enabled = true;
                })
                .Append(_selector.Transform.DOMove(new Vector3(0, 1.27f), 5.0f).SetEase(Ease.InOutSine))
                .Join(
                    DOTween.Sequence()
                        .AppendCallback(() =>
                        {
                            // This inner sequence is joined to the 5 s rise. It shakes three
                            // times, one second apart, so every shake falls within the rise from
                            // 2.5 s to 7.5 s.
                            Feedback.Shake(_selector.Transform, 0.3f, 0.5f, 0.5f, 25);
                        })
                        .AppendInterval(1)
                        .SetLoops(3)
                )
                .AppendCallback(() =>
                {
                    // At 7.5 s the big shake and the Dead animation play. After 1.5 s more, the
                    // boss sinks to (0, -20) from 9 s to 14 s while Darken and FinalShake run
                    // alongside.
                    Feedback.Shake(_selector.Transform, 1.5f, 1, 1, 30);
                    _selector.SpriteAnimator.Play("Dead", 0, -1, false);
                })
                .AppendInterval(1.5f)
                .Append(_selector.Transform.DOMove(new Vector3(0, -20), 5.0f).SetEase(Ease.InOutSine))
                .Join(Darken())
                .Join(FinalShake())
                .AppendCallback(() =>
                {
                    // At 14 s the scenario explosions start, and OnComplete fires 3 s later, at 17
                    // s.
                    _combatFsm.scenarioExplosions.gameObject.SetActive(true);
                })
                .AppendInterval(3.0f)
                .OnComplete(() =>
                {
                    _selector.gameObject.SetActive(false);
                    EventQueue.instance.NotifyEvent(AirsBossCombatFsm.EndDeadEvent, null);
                });
        }

        public void Configure(AirsBossCombatFsm dependency)
        {
            _combatFsm = dependency;
        }

        private Sequence FinalShake()
        {
            return DOTween.Sequence()
                .AppendCallback(() =>
                {
                    Feedback.ShakeCamera(20.0f, 10.0f, 1.0f, 5.0f);
                    Feedback.Shake(_selector.spriteTr, 5.0f, 1.0f, 1.0f, 30);
                })
                .AppendInterval(5.0f);
        }

        private Sequence Darken()
        {
            // Grey tint: a SpriteRenderer color multiplies the sprite, so each channel ends at
            // half brightness.
            var darkColor = new Color(0.5f, 0.5f, 0.5f);
            // The main sprite starts after 0.2 s, while the Disket and Tube children start at
            // once, so Darken lasts 0.6 s in all.
            return DOTween.Sequence()
                .Join(
                    DOTween.Sequence()
                        .AppendInterval(0.2f)
                        .Append(_selector.SpriteRenderer.DOColor(darkColor, 0.4f))
                )
                .Join(
                    _selector.spriteTr.Find("Disket").GetComponent<SpriteRenderer>().DOColor(darkColor, 0.4f)
                )
                .Join(
                    _selector.spriteTr.Find("Tube").GetComponent<SpriteRenderer>().DOColor(darkColor, 0.4f)
                );
        }
    }
}
