/*
 * Shows the how-to-play panel until any button is pressed. Initialize hides the panel, grid and
 * time bar, and entry shows only the panel with a continue button. A button press closes the panel
 * with a sound and reports to the director. Exit disables the button bar.
 */
using Game.Combat.Common;
using static Assets.Game.Terminal.Terminal;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Terminal.Hacking.GameStates
{
    public class ShowingTutorial : State, 
        IConfigurable<IHackingGameDirector>,
        IConfigurable<ButtonsHandler>
    {
        private IUIHandler _input;
        private GameObject _content;

        private IHackingGameDirector _hackingGameDirector;
        private ButtonsHandler _buttonsHandler;

        public void Configure(IHackingGameDirector dependency)
        {
            _hackingGameDirector = dependency;
        }

        public void Configure(ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _input = InputService.HandlerForTerminal;
            _content = ParentStateMachineMb.transform.Find("Content").gameObject;
            _content.transform.Find("HowToPlay").gameObject.SetActive(false);
            _content.transform.Find("Grid").gameObject.SetActive(false);
            _content.transform.Find("Time").gameObject.SetActive(false);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _buttonsHandler.EnableOnlySubmitButton("terminal_continue");
            _content.transform.Find("HowToPlay").gameObject.SetActive(true);
            // Grid and Time are forced off on each entry, not only at Initialize.
            _content.transform.Find("Grid").gameObject.SetActive(false);
            _content.transform.Find("Time").gameObject.SetActive(false);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // This is checked every frame, so the director is notified on each frame a button goes
            // down while this state is active.
            if (_input.anyButtonDown)
            {
                PlayCloseDialogSound();
                _content.transform.Find("HowToPlay").gameObject.SetActive(false);
                _hackingGameDirector.OnTutorialViewed();
            }
        }

        private static void PlayCloseDialogSound()
        {
            AudioService.PlaySound("UI_CloseActionDialog");
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _buttonsHandler.DisableBothButtons();
        }
    }
}
