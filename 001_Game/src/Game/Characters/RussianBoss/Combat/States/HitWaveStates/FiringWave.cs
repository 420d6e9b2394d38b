/*
 * Fires repeated shock waves from the boss until one hits or enough have crossed the screen, then
 * reports the outcome to the hit-wave listener. Each round, StartWave sets the wave speed from the
 * rage level and starts the punch clip. An animation trigger then places the base effect and
 * positions and launches the wave. The wave calls back through IHitWaveCallbacksHandler: OnHit
 * records a hit, and OnWavePassedScreen either begins another round or ends the attack.
 */
using Game.Characters.RussianBoss.Combat.Scripts;
using Game.Characters.RussianBoss.Combat.Scripts.States.HitWave.Wave;
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.HitWaveStates {
    public class FiringWave : State, IConfigurable<IHitWaveListener>, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<IRussianBossEvents>, IHitWaveCallbacksHandler {

        /// <summary>
        /// Without a hit, the attack ends once more than MIN_WAVES plus the rage level waves have
        /// passed: three at rage 0, four at rage 1.
        /// </summary>
        private const int MIN_WAVES = 2;
        private Vector3 _destinationPos;

        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private IRussianBossEvents _events;
        private IHitWaveListener _listener;
        private Wave _wave;
        private SpriteAnimator _waveBaseEffect;
        private int _numWavesDone;
        private bool _hitDone;

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            // The animator is shared, so the trigger is ignored unless this state is active.
            _clipAnimator.AddTriggerListener((frame, stringValue, intValue, floatValue) => {
                if (!this.Active) return;
                EnableHitWaveBaseEffect();
                FireWave();
            });
            _clip = _clipAnimator.GetClipByName("EnergyPunch");
        }

        public void Configure(IRussianBossEvents dependency) {
            _events = dependency;
            _wave = _events.GetHitWave();
            // The wave and base effect stay hidden until a trigger fires them.
            _wave.gameObject.SetActive(false);
            _waveBaseEffect = _events.GetHitWaveBaseEffect();
            _waveBaseEffect.gameObject.SetActive(false);
        }

        public void Configure(IHitWaveListener dependency) {
            _listener = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            
            _numWavesDone = 0;
            _hitDone = false;
            StartWave();
        }

        private void StartWave() {
            float speed = Wave.SPEED_NORMAL;
            // Rage levels other than 1 and 2 keep the normal speed.
            switch (RussianBossCombatFSM.RageLevel) {
                case 1:
                    speed = Wave.SPEED_FAST;
                    break;
                case 2:
                    speed = Wave.SPEED_SUPER_FAST;
                    break;
            }
            _wave.speed = speed;
            // Routes the wave's hit and off-screen callbacks to this state.
            _wave.CallbacksHandler = this;
            
            // Rage mode uses the fast sound and passes 2 * Fps where the normal branch passes -1.
            if (RussianBossCombatFSM.IsInRageMode()) {
                AudioService.PlaySound("SFX_Russian_Smash_FAST");
                _clipAnimator.PlayAnimation(_clip, 0, 2 * _clip.Fps, true);
            }
            else {
                AudioService.PlaySound("SFX_Russian_Smash");
                _clipAnimator.PlayAnimation(_clip, 0, -1, true);
            }
        }

        private void EnableHitWaveBaseEffect() {
            // Placed relative to the boss's local position, offset 2.3 left and 1.5 up.
            _waveBaseEffect.transform.localPosition = _selector.Transform.localPosition + new Vector3(-2.3f, 1.5f);
            _waveBaseEffect.Play();
            _waveBaseEffect.gameObject.SetActive(true);
        }

        private void FireWave() {
            var waveTr = _wave.transform;
            waveTr.position = _selector.Transform.position + new Vector3(1, .5f);
            Vector3 waveScale = waveTr.localScale;
            // The x scale takes its sign from the facing direction: a scale of 2 facing -1 becomes
            // -2, which mirrors the wave.
            waveScale.x = Mathf.Abs(waveScale.x) * _selector.FacingDir;
            waveTr.localScale = waveScale;
            _wave.gameObject.SetActive(true);
            Feedback.BlinkCamera(Color.white, .1f);
        }

        public void OnWavePassedScreen() {
            _numWavesDone++;
            // A recorded hit ends the attack at the next screen pass, even if fewer waves were
            // fired.
            if (_hitDone || _numWavesDone > MIN_WAVES + RussianBossCombatFSM.RageLevel) {
                _listener.WaveDone(_hitDone);
            } else {
                StartWave();
            }
        }

        public void OnHit() {
            // Only recorded here; the decision waits until the wave passes the screen.
            _hitDone = true;
        }
    }
}
