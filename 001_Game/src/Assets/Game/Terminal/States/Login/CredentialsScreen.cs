/*
 * Login screen state that shows the access-granted label and waits for the player. Submit asks the
 * login screen to hack credentials. Cancel exits the terminal, but only when the terminal content
 * allows leaving from the main screen. The button hints follow the same rule and offer back only
 * when leaving is allowed.
 */
using Game.Combat.Common;
using Game.Terminal.Terminals;
using Services.Input;
using Services.Input.Handlers;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Terminal.States.Login
{
    public class CredentialsScreen
        : State, IConfigurable<LoginScreen>, IConfigurable<TerminalContent>, IConfigurable<Terminal.ButtonsHandler>
    {
        private LoginScreen _loginScreen;
        private GameObject _accessGrantedLabel;
        private IUIHandler _input;
        private TerminalContent _terminalContent;
        private Terminal.ButtonsHandler _buttonsHandler;
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // Expects a child named AccessGrantedLabel, which stays hidden until the state is
            // entered.
            _accessGrantedLabel = transform.Find("AccessGrantedLabel").gameObject;
            _accessGrantedLabel.SetActive(false);
            _input = InputService.HandlerForTerminal;
        }

        public void Configure(LoginScreen dependency)
        {
            _loginScreen = dependency;
        }

        public void Configure(TerminalContent dependency)
        {
            _terminalContent = dependency;
        }

        public void Configure(Terminal.ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            if (_terminalContent.allowToExitFromMainScreen)
            {
                _buttonsHandler.EnableBothButtons("hack_perform_button", "terminal_back");
            }
            else
            {
                _buttonsHandler.EnableOnlySubmitButton("terminal_continue");
            }
            
            _accessGrantedLabel.SetActive(true);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            
            // Cancel is checked first, so when both keys go down in the same frame and leaving is
            // allowed, exiting wins.
            if (_input.cancelIsPressedDown && _terminalContent.allowToExitFromMainScreen)
            {
                _loginScreen.ExitFromTerminal();
                return;
            }

            if (_input.submitIsPressedDown)
            {
                _loginScreen.HackCredentials();
                return;
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _accessGrantedLabel.SetActive(false);
            // Hides the label and both buttons again so they don't carry over into the next state.
            _buttonsHandler.DisableBothButtons();
        }
    }
}
