/*
 * Shows the files app's placeholder window when the terminal has no files, and lets the player
 * close it. The parent FilesApp supplies the container transform, itself and the button handler
 * through the Configure overloads. These must run before the state is entered, because entering
 * and updating use the animations and handler they set up. Entering reveals the window, with an
 * appear animation if asked. Pressing cancel plays the window backward, and when that finishes
 * control goes back to FilesApp, which returns the terminal to its main screen.
 */
using Game.Combat.Common;
using Game.Terminal;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using static Assets.Game.Terminal.Terminal;
using ElreZo.StateMachine;
using UnityEngine;

namespace Assets.Game.Terminal.States.FilesApp
{
    public class EmptyList : State, IConfigurable<Transform>, IConfigurable<FilesApp>, IConfigurable<ButtonsHandler>
    {
        
    /// <summary>
    /// Both are built in Configure(Transform). The appear animation has no completion callback; the
    /// disappear one plays backward and calls OnCompleteDisappear.
    /// </summary>
    private WindowAppearAnimation _appearAnimation;
        private WindowAppearAnimation _disappearAnimation;
        
        private Transform _container;
        private Transform _label;
        private SpriteRenderer _window;
        
        
        private FilesApp _parentFSM;
        private IUIHandler _input;
        private ButtonsHandler _buttonsHandler;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _input = InputService.HandlerForTerminal;
        }
        
        public void Configure(Transform container)
        {
            _container = container;
            
            // Children are looked up by name, so the container needs a Label and a Window child.
            _label = _container.Find("Label");
            
            _window = _container.Find("Window").GetComponent<SpriteRenderer>();

            _appearAnimation = new WindowAppearAnimation(_window, _label, null);
            _disappearAnimation = new WindowAppearAnimation(_window, _label, OnCompleteDisappear, false, WindowAppearAnimation.PlayMode.BACKWARD);
            // The window stays hidden until the state is entered.
            _container.gameObject.SetActive(false);
        }
        public void Configure(ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
        }
        
        public void Configure(FilesApp dependency)
        {
            _parentFSM = dependency;
        }
            
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            PlayOpenProgramSound();
            _container.gameObject.SetActive(true);
            // The boolean flag decides whether the window animates in; FilesApp passes true when
            // it opens the app.
            if (bundle.GetBoolean())
            {
                _appearAnimation.Do();
            }

            _buttonsHandler.EnableOnlyBackButton("terminal_close");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Input is ignored while either animation plays, so repeated cancel presses cannot
            // restart the closing animation partway through.
            if (_appearAnimation.animating || _disappearAnimation.animating)
            {
                return;
            }
            
            if (!_input.cancelIsPressedDown)
            {
                return;
            }
        
            PlayCloseProgramSound();
            _disappearAnimation.Do();
        }
        
        public override void PerformExit()
        {
            base.PerformExit();
            _buttonsHandler.DisableBothButtons();
        }

        private void OnCompleteDisappear()
        {
            _parentFSM.ExitFilesApp();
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
