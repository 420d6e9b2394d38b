/*
 * Terminal home screen: a row of app icons where left and right move the selection and only the
 * selected icon shows its localized label. Releasing submit opens the chosen app. The positions
 * are fixed: 0 opens the email app, 1 the files app, and 2 closes the terminal. _labelTextKeys
 * follows the same order, so Icons must be laid out that way. _index is not reset on entry, so
 * coming back from an app refocuses the icon last used.
 */
using Game.Combat.Common;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using static Assets.Game.Terminal.Terminal;
using ElreZo.StateMachine;
using UnityEngine;
using State = ElreZo.StateMachine.State;

namespace Assets.Game.Terminal.States
{
    public class MainScreen : State, IConfigurable<ButtonsHandler>
    {
        public GameObject[] Icons;
        private int _index;
        private IUIHandler _input;
        private ButtonsHandler _buttonsHandler;

        /// <summary>
        /// Localization keys for the labels, in the same order as Icons. FocusIcon reads the key at
        /// _index, so Icons can hold at most three entries.
        /// </summary>
        private static readonly string[] _labelTextKeys = {"emails_icon_name", "files_icon_name", "exit_icon_name" };

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            foreach (var icon in Icons)
            {
                // All labels start hidden; FocusIcon later shows only the selected one.
                icon.transform.Find("Text").gameObject.SetActive(false);
            }
            _input = InputService.HandlerForTerminal;
        }
        public void Configure(ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // StartingUp passes true after the boot animation, which makes this play the welcome
            // sound.
            if (bundle.GetBoolean())
            {
                PlayWelcomeSound();
            }
            FocusIcon();
            _buttonsHandler.EnableOnlySubmitButton("terminal_main_menu_select");
        }

        /// <summary>
        /// Left and right act when the key is pressed, while submit acts when it is released. Only
        /// one input is handled per frame.
        /// </summary>
        public override void PerformUpdate()
        {
            if (_input.leftIsPressedDown)
            {
                GoLeft();
                return;
            }

            if (_input.rightIsPressedDown)
            {
                GoRight();
                return;
            }

            if (_input.submitIsPressedUp)
            {
                OpenApp();
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _buttonsHandler.DisableBothButtons();
        }

        private void GoLeft()
        {
            PlaySelectionSound();
            UnFocusCurrent();
            // Wraps from the first icon to the last: with three icons, 0 becomes 2.
            _index--;

            if (_index < 0)
            {
                _index = Icons.Length-1;
            }
            
            FocusIcon();
        }
        
        private void GoRight()
        {
            PlaySelectionSound();
            UnFocusCurrent();
            _index++;

            // Wraps from the last icon back to the first.
            if (_index > Icons.Length-1)
            {
                _index = 0;
            }
            
            FocusIcon();
        }

        private void FocusIcon()
        {
            var icon = Icons[_index];
            var label = icon.transform.Find("Text");

            var tmpText = label.GetComponent<TMPro.TextMeshPro>();
            tmpText.text = LocalizationManager.GetLocalizedValue(_labelTextKeys[_index]);
            label.gameObject.SetActive(true);
        }

        private void UnFocusCurrent()
        {
            UnFocus(_index);
        }

        private void UnFocus(int index)
        {
            var icon = Icons[index];
            var label = icon.transform.Find("Text");
            label.gameObject.SetActive(false);
        }

        private void OpenApp()
        {
            // These cases follow the order of _labelTextKeys: email, files, exit.
            switch (_index)
            {
                case 0:
                    StateMachine().SetCurrentState("EmailApp");
                    break;
                case 1:
                    StateMachine().SetCurrentState("FilesApp");
                    break;
                case 2:
                    CloseTerminal();
                    break;
                default: return;
            }
        }

        private static void PlayWelcomeSound()
        {
            AudioService.PlaySound("UIT_TerminalWelcome");
        }
        private static void PlaySelectionSound()
        {
            AudioService.PlaySound("UIT_Type");
        }

        private void CloseTerminal()
        {
            StateMachine().SetCurrentState("Closing");
        }
    }
}
