/*
 * Shows one email in full inside the terminal's email app and lets the player scroll its body.
 * Configure(Transform) must run before PerformEnter, since it finds the text objects, records the
 * body's starting height and builds the forward and backward window animations. On enter, the
 * integer in the bundle picks the email, its fields are filled from localization through
 * EmailFileParser, and the forward animation plays. While no animation runs, up and down scroll
 * the body within limits, and cancel plays the backward animation, whose completion calls ShowList
 * on the parent app.
 */
using Game.Combat.Common;
using Game.Terminal;
using static Assets.Game.Terminal.Terminal;
using Game.Terminal.Terminals;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using System;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Terminal.States.EmailScreen
{
    public class Detail : State,
        IConfigurable<Transform>,
        IConfigurable<EmailApp>,
        IConfigurable<TerminalContent>,
        IConfigurable<ButtonsHandler>
    {
        /// <summary>
        /// Both animations drive the same window and content: the forward one opens the window, and
        /// the backward one closes it and then returns to the list.
        /// </summary>
        private WindowAppearAnimation _appearAnimation;
        private WindowAppearAnimation _appearAnimationBackwards;
        private Transform _container;
        private Transform _content;
        private TextMeshPro _text;
        private TextMeshPro _subject;
        private TextMeshPro _to;
        private TextMeshPro _from;
        private RectTransform _textRectTransform;
        private SpriteRenderer _window;
        private EmailApp _parentFSM;
        private EmailDescriptor[] _emails;
        private EmailDescriptor _openedEmail;
        private IUIHandler _input;
        private ButtonsHandler _buttonsHandler;

        private const float SCROLL_INCREMENTS = 1f;
        /// <summary>
        /// Shortens the scroll range in GoDown, so the body can move up by its preferred height
        /// minus 1.2 units.
        /// </summary>
        private const float PREFERRED_SIZE_ADJUSTMENT = -1.2f;

        /// <summary>
        /// Body text Y recorded at configuration; it is the top scroll limit and the position
        /// restored on each enter.
        /// </summary>
        private float _initialYPos;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _input = InputService.HandlerForTerminal;
        }

        public void Configure(Transform container)
        {
            _container = container;
            _content = _container.Find("Content");
            _window = _container.Find("Window").GetComponent<SpriteRenderer>();
            _text = _content.Find("Text").GetComponent<TextMeshPro>();
            _subject = _content.Find("Subject").GetComponent<TextMeshPro>();
            _from = _content.Find("From/Value").GetComponent<TextMeshPro>();
            _to = _content.Find("To/Value").GetComponent<TextMeshPro>();
            _textRectTransform = _text.GetComponent<RectTransform>();
            _initialYPos = _text.transform.localPosition.y;

            _appearAnimation = new WindowAppearAnimation(_window, _content, OnCompleteAppear, false, WindowAppearAnimation.PlayMode.FORWARD, SCROLL_INCREMENTS);
            _appearAnimationBackwards = new WindowAppearAnimation(_window, _content, OnCompleteDisappear, false, WindowAppearAnimation.PlayMode.BACKWARD, SCROLL_INCREMENTS);
            _container.gameObject.SetActive(false);
        }

        public void Configure(EmailApp dependency)
        {
            _parentFSM = dependency;
        }

        public void Configure(TerminalContent terminalContent)
        {
            _emails = terminalContent.emails;
        }

        public void Configure(ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            PlayOpenProgramSound();
            _buttonsHandler.EnableOnlyBackButton("terminal_back");
            // The bundle carries an index into the configured email list; an index outside that
            // list throws.
            _openedEmail = _emails[bundle.GetInt()];
            // Resets scrolling so every opened email starts at its top.
            var localPosition = _text.transform.localPosition;
            localPosition.y = _initialYPos;
            _text.transform.localPosition = localPosition;
            UpdateContent();
            // Text is set before measuring, so preferredHeight reflects this email; the rect is
            // resized to that height and the mesh rebuilt at once, so the scroll limits match what
            // is drawn.
            var preferredLength = _text.preferredHeight;
            _text.rectTransform.sizeDelta = new Vector2(_text.rectTransform.sizeDelta.x, preferredLength);
            _text.ForceMeshUpdate();
            _container.gameObject.SetActive(true);
            _appearAnimation.Do();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Input is ignored while either window animation plays, so cancel cannot restart a
            // close that is already running.
            if (_appearAnimation.animating || _appearAnimationBackwards.animating)
            {
                return;
            }
            if (_input.cancelIsPressedDown)
            {
                PlayCloseProgramSound();
                _appearAnimationBackwards.Do();
                // Returning here skips scrolling on the frame the window starts closing.
                return;
            }

            // Both keys can register in one frame; GoDown then GoUp leaves the body where it was
            // unless a limit clamped one of the moves.
            if (_input.downIsPressedDown)
            {
                GoDown();
            }
            if (_input.upIsPressedDown)
            {
                GoUp();
            }            
        }

        private void UpdateContent()
        {
            var email = EmailFileParser.Parse(_openedEmail.name);
            _subject.text = email.subject;
            _from.text = email.from;
            _to.text = email.to;
            _text.text = email.text;
        }

        /// <summary>
        /// Moves the body down one unit, never below its starting Y; for example, at start+0.4 the
        /// step gives start-0.6, which is clamped back to start.
        /// </summary>
        private void GoUp()
        {
            var localPosition = _textRectTransform.localPosition;
            localPosition.y -= 1;
            localPosition.y = Math.Max(_initialYPos, localPosition.y);
            _textRectTransform.localPosition = localPosition;
        }

        /// <summary>
        /// Moves the body up one unit, capped at start + preferredHeight - 1.2; with start 2 and
        /// preferredHeight 10 the limit is 10.8.
        /// </summary>
        private void GoDown()
        {
            var localPosition = _textRectTransform.localPosition;
            localPosition.y += 1;
            localPosition.y = Math.Min(_initialYPos + _text.preferredHeight + PREFERRED_SIZE_ADJUSTMENT, localPosition.y);
            _textRectTransform.localPosition = localPosition;
        }

        private void OnCompleteAppear()
        {
        }

        /// <summary>
        /// Runs when the backward animation ends, so the list reappears only after the window has
        /// closed.
        /// </summary>
        private void OnCompleteDisappear()
        {
            _parentFSM.ShowList();
        }

        /// <summary>
        /// Turns off the on-screen buttons enabled in PerformEnter and hides the window.
        /// </summary>
        public override void PerformExit()
        {
            base.PerformExit();
            _buttonsHandler.DisableBothButtons();
            _container.gameObject.SetActive(false);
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
