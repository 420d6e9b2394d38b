/*
 * Runs the close-range attack as a nested state machine that alternates between following the
 * player and attacking. Child states report through IMeleeAttackDirector. Reaching the target
 * starts an attack. Each attack result then sends the combat machine to "Laughing", retries, or
 * after three misses moves it to "BulletRain".
 */
using Game.Characters.RussianBoss.Combat.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States {
    public class MeleeAttack : StateMachineMB, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<IRussianBossEvents>, IMeleeAttackDirector {

        private int _attackCount;
        private Selector _selector;

        private static class States {
            public const string FOLLOWING_TARGET = "FollowingTarget";
            public const string ATTACKING = "Attacking";
        }

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            // Registers this object as the IMeleeAttackDirector for child states.
            ComponentInjector.ConfigureHierarchy(this, (IMeleeAttackDirector)this);
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            
            // The miss count starts over on each entry.
            _attackCount = 0;
            SetCurrentState(States.FOLLOWING_TARGET, DataBundle.Create());
        }

        public void Configure(IClipAnimator dependency) {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IRussianBossEvents dependency) {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void OnReachedTarget() {
            SetCurrentState(States.ATTACKING);
        }

        public void OnAttackDone(bool success) {
            if (success) {
                _selector.CombatStateMachine.SetCurrentState("Laughing");
            } else {
                _attackCount++;
                // Misses are counted per visit: the first and second go back to following, and the
                // third (_attackCount 3) switches to "BulletRain".
                if (_attackCount >= 3) {
                    _selector.CombatStateMachine.SetCurrentState("BulletRain");
                } else {
                    SetCurrentState(States.FOLLOWING_TARGET);
                }
            }
        }

        public override void PerformExit() {
            base.PerformExit();
            // Clears the sub-state on leaving.
            UnsetCurrentState();
        }
    }
}
