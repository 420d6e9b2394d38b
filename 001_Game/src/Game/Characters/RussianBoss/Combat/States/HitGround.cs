/*
 * Runs the ground-slam attack as a nested state machine with sub-states for placing the shadow,
 * dropping onto it, being vulnerable and ending vulnerability. Child states report progress
 * through the IHitGroundDirector callbacks, and each callback advances the sub-state. The shadow's
 * sprite mirroring is off while the landing spot is chosen and is restored on ground hit or exit.
 * While vulnerable, damage comes out of a life pool, and reaching zero moves the whole combat
 * machine to "Death".
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.Sprites;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States {
    public class HitGround : StateMachineMB, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IHitGroundDirector, IConfigurable<IRussianBossEvents> {

        private Selector _selector;
        private IRussianBossEvents _events;
        private ReflectMimetizerSpriteRenderer _spriteMirroring;
        /// <summary>
        /// Size of the life pool. The pool is set only in Initialize, so damage carries over
        /// between separate ground-slam phases.
        /// </summary>
        private const int TOTAL_LIFE_POINTS = 40;
        private const int MAX_DAMAGE_PER_HIT = 3;
        private int lifePoints;

        public static class States {
            public const string POSITION_SHADOW = "PositionShadow";
            public const string GO_DOWN = "GoDown";
            public const string VULNERABLE = "Vulnerable";
            public const string STOP_VULNERABLE = "StopVulnerable";
        }

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);

            lifePoints = TOTAL_LIFE_POINTS;
            ComponentInjector.ConfigureHierarchy(this, (IHitGroundDirector)this);
        }

        public void Configure(IClipAnimator dependency) {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
            _spriteMirroring = _selector.Shadow.GetComponent<ReflectMimetizerSpriteRenderer>();
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IRussianBossEvents dependency) {
            _events = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            
            // Mirroring is off so the shadow can show its own sprite while it marks the landing
            // point.
            _spriteMirroring.enabled = false;
            SetCurrentState(States.POSITION_SHADOW, DataBundle.Create());
        }

        public override void PerformExit() {
            base.PerformExit();
            _spriteMirroring.enabled = true;
        }

        public void OnLandingPointSet() {
            // Shows the first JumpDown frame on the shadow before the drop starts.
            var frame = _selector.SpriteAnimator.collection.GetAnimationByName("JumpDown").frames[0];
            _selector.Shadow.spriteRenderer.sprite = frame.sprite;
            SetCurrentState(States.GO_DOWN);
        }

        public void OnGroundHit() {
            _spriteMirroring.enabled = true;
            SetCurrentState(States.VULNERABLE);
        }

        public void OnDamageReceived(int damage) {
            // Each hit counts as 0 to 3 points. A damage of 5 removes 3, taking 40 to 37, and
            // 0.925 is reported to the events.
            damage = Mathf.Clamp(damage, 0, MAX_DAMAGE_PER_HIT);
            lifePoints = Mathf.Max(0, lifePoints - damage);
            _events.OnBeHit(lifePoints / (float) TOTAL_LIFE_POINTS);
            if (lifePoints == 0)
                _selector.CombatStateMachine.SetCurrentState("Death");
        }

        public void OnArmExtracted() {
            SetCurrentState(States.STOP_VULNERABLE);
        }
    }
}
