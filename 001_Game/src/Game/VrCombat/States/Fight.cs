/*
 * A nested state machine for the fight itself, with "Fighting" and "Paused" child states. It acts
 * as the pause director for its children: Initialize injects itself into the hierarchy, and
 * Configure passes the wave director down to the children as well. Combat input is turned on while
 * fighting and off while paused. Scene selection and exit are forwarded to the wave director.
 */
namespace Game.VrCombat.States {
    using ElreZo.StateMachine;
    using Combat.Common;
    using Combat.Common.Extensions.StateMachineMB;
    using Services.Input;
    using UnityEngine;

    public class Fight : StateMachineMB, Combat.Common.IConfigurable<IWaveDirector>, IPauseDirector {
        private static class States {
            public const string FIGHTING = "Fighting";
            public const string PAUSED = "Paused";
        }

        private IWaveDirector _director;

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            ComponentInjector.ConfigureHierarchy(this, (IPauseDirector) this);
        }

        public void Configure(IWaveDirector dependency) {
            _director = dependency;
            ComponentInjector.ConfigureHierarchy<IWaveDirector>(this, dependency);
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            InputService.HandlerForCombat.Enable();
            // The incoming bundle is passed through so Fighting can read its first-time flag.
            SetCurrentState(States.FIGHTING, bundle);
        }

        public override void PerformExit() {
            base.PerformExit();
            // Leaving the fight always returns the player to auto-handled mode.
            _director.DisablePlayerFromCombatMode();
        }

        public void Pause() {
            InputService.HandlerForCombat.Disable();
            stateMachine.SetCurrentState(States.PAUSED);
        }

        public void Resume() {
            InputService.HandlerForCombat.Enable();
            stateMachine.SetCurrentState(States.FIGHTING);
        }

        public void SelectScene() {
            _director.RestartGame();
        }

        public void ExitGame() {
            _director.Exit();
        }

        /// <summary>
        /// Gives false when no child state is current.
        /// </summary>
        public bool IsPaused => stateMachine.currentState?.Name() == States.PAUSED;
    }
}
