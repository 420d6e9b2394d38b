/*
 * Pause screen inside the fight. A PauseHandler built in Initialize around the pause menu object
 * is paused on entry and resumed on exit, and the options menu is enabled or disabled alongside
 * it. Pressing pause again, or the first menu option, resumes through the pause director. The
 * second option asks for scene selection, and any other option resumes the handler and exits the
 * game.
 */
namespace Game.VrCombat.States.FightingStates {
    using Combat.Common;
    using GUIComponents.Menus.OptionsMenu;
    using Game.Scripts;
    using Services.Input;
    using ElreZo.StateMachine;
    using UnityEngine;

    public class Paused : State, Game.Combat.Common.IConfigurable<IPauseDirector> {
        public OptionsMenu optionsMenu;

        public GameObject _pauseMenu;
        private PauseHandler _pauseHandler;
        private IPauseDirector _pauseDirector;


        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            // The options menu starts disabled and is enabled only while this state is active.
            optionsMenu.Disable();
            CreatePauseHandler();
            AddSubmitListenerForMenu();
        }

        public void Configure(IPauseDirector dependency) {
            _pauseDirector = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            _pauseHandler.Pause();
            optionsMenu.Enable();
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            if (InputService.HandlerForUI.pauseIsPressedDown) {
                _pauseDirector.Resume();
            }
        }

        public override void PerformExit() {
            base.PerformExit();
            _pauseHandler.Resume();
            optionsMenu.Disable();
        }

        private void CreatePauseHandler() {
            _pauseHandler = new PauseHandler(_pauseMenu);
        }

        private void AddSubmitListenerForMenu() {
            optionsMenu.onSubmit = (index, optionName) => {
                // The branch uses the menu's CurrentIndex rather than the index given to the
                // callback.
                if (optionsMenu.CurrentIndex == 0) {
                    _pauseDirector.Resume();
                } else if (optionsMenu.CurrentIndex == 1) {
                    _pauseDirector.SelectScene();
                }
                else {
                    // The pause handler is resumed before the director exits the game.
                    _pauseHandler.Resume();
                    _pauseDirector.ExitGame();
                }
            };
        }
    }
}
