using Game.Characters.RussianBoss.Combat.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.HitWaveStates {
    public class AlignInCenter : State, IConfigurable<IHitWaveListener>, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<IRussianBossEvents> {

        private Vector3 _destinationPos;

        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private IRussianBossEvents _events;
        private IHitWaveListener _listener;

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            _clip = dependency.GetClipByName("JumpDown");
        }

        public void Configure(IRussianBossEvents dependency) {
            _events = dependency;
        }

        public void Configure(IHitWaveListener dependency) {
            _listener = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            
            _clipAnimator.PlayAnimation(_clip);

            Vector3 bossPos = _selector.Transform.position;
            // Only y changes: for a screen bottom of -5, the target y is -2.5.
            _destinationPos = new Vector3(bossPos.x, ScreenBounds.Get().bottom + 2.5f, bossPos.z);
            
            Vector3 posPlayer = SelectorsManager.Player.transform.position;
            _events.OnStrongStep(bossPos);
            _selector.FaceTo(posPlayer);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            
            // Fixed speed of 40, not scaled by rage.
            Movement.MoveTo(_selector.Transform, _destinationPos, 40);
            // The listener is called on every update while within 0.1 units, until it switches the
            // sub-state away.
            if (Vector3.Distance(_selector.Transform.position, _destinationPos) <= .1f) {
                _listener.OnCenteredPositionReached();
            }
        }
    }
}
