/*
 * Runs the shock-wave attack as a nested state machine. It starts in a waiting sub-state and moves
 * to firing when a child reports the boss is in position. When the waves are finished, it picks
 * the next top-level combat state.
 */
using Game.Characters.RussianBoss.Combat.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;        
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States {
    public class HitWave : StateMachineMB, IHitWaveListener, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<IRussianBossEvents> {

        private Selector _selector;
        private Vector3 _destinationPos;
        private int _dashesDone;

        public static class States {
            public const string WAIT_BEFORE_START_WAVE = "WaitBeforePerformWave";
            public const string ALIGNING_IN_CENTER = "AligningInCenter";
            public const string FIRING_WAVE = "FiringWave";
            public const string AFTER_FIRED_WAVE = "AfterFiredWave";
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IClipAnimator dependency) {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IRussianBossEvents dependency) {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            // Makes this object the IHitWaveListener for child states that take one, so they
            // report back here.
            ComponentInjector.ConfigureHierarchy(this, (IHitWaveListener)this);
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _dashesDone = 0;
            SetCurrentState(States.WAIT_BEFORE_START_WAVE);
        }

        public override void PerformExit() {
            base.PerformExit();
            // Clears the sub-state so nothing from this attack stays active after leaving.
            UnsetCurrentState();
        }

        public void OnCenteredPositionReached() {
            SetCurrentState(States.FIRING_WAVE);
        }

        public void WaveDone(bool hitSuccessfully) {
            // A hit lets the combat machine choose its post-hit follow-up. Otherwise the boss
            // moves on to "BulletRain" with a new bundle.
            if (hitSuccessfully) {
                ((RussianBossCombatFSM)_selector.CombatStateMachine).SetNextStateAfterHitThePlayer();
            } else {
                _selector.CombatStateMachine.SetCurrentState("BulletRain", DataBundle.Create());
            }
        }

        public void WaitAfterWaveDone() {
        }
    }
}
