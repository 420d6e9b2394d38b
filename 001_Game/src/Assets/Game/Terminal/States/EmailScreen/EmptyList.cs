/*
 * State shown when the email app has no messages. Entering activates a window, plays the open
 * sound and an appear animation, and leaves only the back button active. Pressing cancel once no
 * animation is running plays the close sound and runs the animation backwards. When that finishes,
 * it asks the email app to exit. Dependencies arrive through the Configure overloads before the
 * state is entered.
 */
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
    public class EmptyList
        : State, IConfigurable<Transform>, IConfigurable<EmailApp>, IConfigurable<Terminal.Config>,
            IConfigurable<TerminalContent>, IConfigurable<Terminal.ButtonsHandler>
    {
        private Transform _container;
        private Transform _content;
        private SpriteRenderer _window;
        private GameObject _label;
        private EmailApp _parentFSM;
        private TerminalContent _filesContent;
        private IUIHandler _input;
        private Terminal.ButtonsHandler _buttonsHandler;
        private int _index;

        private const float _focusDeltaY = -0.05f;
        private const int _maxElementsVisible = 10;
        private Terminal.Config _config;

        private WindowAppearAnimation _appearAnimation;
        private WindowAppearAnimation _disappearAnimation;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // Input comes from the terminal's shared handler and is read on each update.
            _input = InputService.HandlerForTerminal;
        }

        public void Configure(Transform containerTr)
        {
            _container = containerTr;
            // Expects children named Window and Label under the container; if either is missing,
            // this fails with a null reference.
            _window = _container.Find("Window").GetComponent<SpriteRenderer>();
            _label = _container.Find("Label").gameObject;
            _appearAnimation =
                new WindowAppearAnimation(_window, _label.transform, null, true, WindowAppearAnimation.PlayMode.FORWARD);
            _disappearAnimation =
                new WindowAppearAnimation(_window, _label.transform, () => _parentFSM.ExitEmailApp(), true, WindowAppearAnimation.PlayMode.BACKWARD);

            // Hidden until PerformEnter shows it.
            _container.gameObject.SetActive(false);
        }

        public void Configure(EmailApp parentFSM)
        {
            _parentFSM = parentFSM;
        }

        public void Configure(Terminal.Config dependency)
        {
            _config = dependency;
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
            _container.gameObject.SetActive(true);
            PlayOpenProgramSound();
            _appearAnimation.Do();

            _buttonsHandler.EnableOnlyBackButton("terminal_back");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            // Ignoring cancel during either animation stops a second close from starting
            // mid-animation.
            if (!_input.cancelIsPressedDown || _appearAnimation.animating || _disappearAnimation.animating) return;

            PlayCloseProgramSound();
            _disappearAnimation.Do();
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
