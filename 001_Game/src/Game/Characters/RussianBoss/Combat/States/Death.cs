/*
 * Runs the boss's death sequence as a nested state machine. Entering starts the "Exploding"
 * sub-state and raises the death event. A child state later calls back through IDeathDirector once
 * the explosion is over, which turns on the boss-death scene effect and broadcasts the boss-dead
 * event.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States {
    public class Death : StateMachineMB, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<IRussianBossEvents>, IDeathDirector {

        private Selector _selector;
        private IRussianBossEvents _events;

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            // Registers this object as the IDeathDirector for every child state, so they can
            // report OnExploded back here.
            ComponentInjector.ConfigureHierarchy(this, (IDeathDirector)this);
        }

        public void Configure(IClipAnimator dependency) {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IRussianBossEvents dependency) {
            _events = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            // The sub-state is set before the death event is raised, so listeners already see the
            // explosion running.
            SetCurrentState(States.EXPLODING);
            _events.OnDeath();
        }

        public void OnExploded() {
            EnableTriggerEffect();
        }

        /// <summary>
        /// Static because it touches only scene-wide lookups and the global event queue, not this
        /// instance.
        /// </summary>
        private static void EnableTriggerEffect() {
            var effect = SelectorsManager.GetCauseAndEffectById("OnRussianBossDeath");
            // The Unity object check skips activation when no cause-and-effect with that id
            // exists; the event below is still sent.
            if (effect) {
                effect.gameObject.SetActive(true);
            }

            EventQueue.instance.NotifyEvent("BOSS_DEAD", null);
        }

        private static class States {
            public const string EXPLODING = "Exploding";
            public const string EXPLODED = "Exploded";
        }
    }
}
