/*
 * State that lists email subjects and senders in a scrolling set of option objects, with a
 * highlight the player moves up and down. Labels are filled once from the terminal content,
 * limited to the smaller of the option count and the email count, and the remaining options are
 * hidden. Down and up wrap around the list, and submit asks the email app to show the chosen
 * email. Cancel plays a backward window animation whose completion exits the app. Entering reads
 * from the bundle whether to animate the window and whether to keep the previous selection.
 */
using System;
using DG.Tweening;
using Game.Combat.Common;
using Game.Terminal;
using Game.Terminal.Terminals;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Terminal.States.EmailScreen
{
    public class List
        : State, IConfigurable<Transform>, IConfigurable<EmailApp>, IConfigurable<Terminal.Config>,
            IConfigurable<TerminalContent>, IConfigurable<Terminal.ButtonsHandler>
    {
        private Transform _container;
        private Transform _focus;
        private Transform _content;
        private Transform _options;
        private SpriteRenderer _window;
        private EmailApp _parentFSM;
        private TerminalContent _filesContent;
        private IUIHandler _input;
        private Terminal.ButtonsHandler _buttonsHandler;
        private int _index;

        private const float _focusDeltaY = -0.3f;
        private const int _maxElementsVisible = 10;
        private Terminal.Config _config;
        private bool _contentLoaded;

        private WindowAppearAnimation _appearAnimation;
        private WindowAppearAnimation _disappearAnimation;

        /// <summary>
        /// Bundle value that makes PerformEnter keep the current index instead of starting from the
        /// first email.
        /// </summary>
        public const int NOT_UNFOCUS_PREVIOUS = 1;

        /// <summary>
        /// Example: 10 option objects and 3 emails give 3.
        /// </summary>
        private int MaxEmailsInList => Math.Min(_options.childCount, _filesContent.emails.Length);

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _input = InputService.HandlerForTerminal;
        }

        public void Configure(Transform containerTr)
        {
            _container = containerTr;
            _window = _container.Find("Window").GetComponent<SpriteRenderer>();
            _content = _container.Find("Content");
            _options = _content.Find("Options");
            // Configure(Transform) must run before Configure(Terminal.Config), which colours this
            // focus object.
            _focus = _content.Find("Focus");
            _appearAnimation = new WindowAppearAnimation(_window, _content,
                OnAnimationCompleted);
            _disappearAnimation = new WindowAppearAnimation(_window, _content,
                OnDisappearAnimationCompleted, true, WindowAppearAnimation.PlayMode.BACKWARD);

            _container.gameObject.SetActive(false);
        }

        public void Configure(EmailApp parentFSM)
        {
            _parentFSM = parentFSM;
        }

        public void Configure(Terminal.Config dependency)
        {
            _config = dependency;
            _focus.GetComponent<SpriteRenderer>().color = _config.focusColor;
        }

        public void Configure(TerminalContent dependency)
        {
            _filesContent = dependency;
        }

        public void Configure(Terminal.ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
        }


        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            LoadContent();
            _container.gameObject.SetActive(true);
            
            // The bundle supplies a boolean, read first here, and then an int. The boolean decides
            // whether the open sound and appear animation play.
            if (bundle.GetBoolean())
            {
                PlayOpenProgramSound();
                _appearAnimation.Do();
            }

            var isLastGesture = bundle.GetInt();
            if (isLastGesture == NOT_UNFOCUS_PREVIOUS)
            {
                // Keeping the index resets the list's scroll to the top but highlights the same
                // option as before.
                ResetOptionsVerticalPos();
                FocusCurrentOption();
            }
            else
            {
                _index = 0;
                FocusCurrentOption();
            }
            _buttonsHandler.EnableBothButtons("terminal_open_email", "terminal_close");
        }

        private void LoadContent()
        {
            // Labels are built only on the first enter, and later enters reuse them.
            if(_contentLoaded) return;

            int maxEmailsInList = MaxEmailsInList;
            for (int i = 0, count = _options.childCount; i < count; i++)
            {
                Transform option = _options.GetChild(i);

                // Example: with 10 options and 3 emails, options 3 through 9 are hidden.
                if (i >= maxEmailsInList)
                {
                    option.gameObject.SetActive(false);
                    continue;
                }

                // The email is parsed from the asset's name, and the label shows it as subject |
                // sender.
                Email email = EmailFileParser.Parse(_filesContent.emails[i].name);
                option.GetComponentInChildren<TextMeshPro>().text = email.subject + " | " + email.from;
            }

            _contentLoaded = true;
        }
        
        private void ResetOptionsVerticalPos()
        {
            _options.localPosition = Vector3.zero;
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (_appearAnimation.animating || _disappearAnimation.animating) return;

            // Cancel starts the close without returning, so the other keys are still read in the
            // same frame.
            if (_input.cancelIsPressedDown)
            {
                PlayCloseProgramSound();
                _disappearAnimation.Do();
            }

            // Submit acts on release rather than press, and it ends the update so no navigation
            // happens in the same frame.
            if (_input.submitIsPressedUp)
            {
                _parentFSM.ShowDetail(_index);
                return;
            }

            if (_input.downIsPressedDown)
            {
                FocusNextOption();
            }

            if (_input.upIsPressedDown)
            {
                FocusPreviousOption();
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            UnfocusCurrentOption();
            _buttonsHandler.DisableBothButtons();
        }

        private void OnAnimationCompleted()
        {
        }

        private void OnDisappearAnimationCompleted()
        {
            _parentFSM.ExitEmailApp();
        }

        private void FocusNextOption()
        {
            UnfocusCurrentOption();

            _index++;
            // Wraps past the end; with 3 emails, index 2 goes to 0.
            if (_index > MaxEmailsInList - 1)
            {
                _index = 0;
            }

            SetOptionsListContainerPosition();
            FocusCurrentOption();
        }

        private void FocusPreviousOption()
        {
            UnfocusCurrentOption();

            _index--;
            if (_index < 0)
            {
                // Wraps from the first email to the last.
                _index = MaxEmailsInList - 1;
            }

            SetOptionsListContainerPosition();
            FocusCurrentOption();
        }

        private void SetOptionsListContainerPosition()
        {
            // The integer part of the options' local y is treated as the first visible index, and
            // the visible range runs 10 indices beyond it.
            var oldYPos = (int) _options.transform.localPosition.y;
            var endYPos = oldYPos + _maxElementsVisible;

            //check if the index is still in range
            if (_index >= oldYPos && _index <= endYPos) return;

            // Example: with y at 0, index 11 is out of range, so y becomes 11 - 10 = 1. Index 5
            // stays in range and nothing moves.
            var newYpos = Mathf.Max(0, _index - _maxElementsVisible);
            _options.localPosition = new Vector3(0, newYpos, 0);
        }

        private void FocusCurrentOption()
        {
            // The highlight moves to the option's world height plus the -0.3 offset, so it follows
            // any scroll applied before this call.
            Transform optionTr = _options.GetChild(_index);
            optionTr.GetComponentInChildren<TextMeshPro>().color = _config.focusTextColor;

            float optionYpos = optionTr.position.y;
            var focusPos = _focus.position;
            focusPos.y = optionYpos + _focusDeltaY;
            _focus.position = focusPos;
        }

        private void UnfocusCurrentOption()
        {
            // Uses the current _index, so it has to run before _index changes.
            _options.GetChild(_index).GetComponentInChildren<TextMeshPro>().color = _config.normalColor;
        }

        private static void PlayOpenProgramSound()
        {
            AudioService.PlaySound("UIT_OpenProgram");
        }

        private static void PlayCloseProgramSound()
        {
            AudioService.PlaySound("UIT_CloseProgram");
        }
    }
}
