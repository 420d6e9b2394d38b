/*
 * Asks whether to abandon the hack. On entry, No is focused and blinking, the dialog is shown and
 * both buttons are labelled. Left and right move the focus, cancel always denies, and submit
 * approves only when Yes is focused. The result goes to the director, and exit hides the dialog.
 */
using DG.Tweening;
using Game.Combat.Common;
using static Assets.Game.Terminal.Terminal;
using Services.Input;
using Services.Input.Handlers;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace Game.Terminal.Hacking.GameStates
{
    public class ShowingExitDialog : State, 
        IConfigurable<IHackingGameDirector>, 
        IConfigurable<ButtonsHandler>
    {
        private IUIHandler _input;
        private IHackingGameDirector _hackingGameDirector;
        private Transform _content;

        private DG.Tweening.Tweener _tweener;
        
        private enum Option
        {
            Yes,
            No
        }
        
        private Option _focusedOption = Option.No;
        private ButtonsHandler _buttonsHandler;
        private TextMeshPro _yes;
        private TextMeshPro _no;

        /// <summary>
        /// Looked up again on every access, so it always follows the live hierarchy under Content.
        /// </summary>
        private Transform exitDialogTr => _content.Find("ExitDialog");
        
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
            _content = ParentStateMachineMb.transform.Find("Content");
            var exitDialogTransform = exitDialogTr;
            var options = exitDialogTransform.Find("Options");
            _yes = options.Find("Yes").GetComponent<TextMeshPro>();
            _no = options.Find("No").GetComponent<TextMeshPro>();
            // Hidden at Initialize, so the dialog appears only through PerformEnter.
            exitDialogTransform.gameObject.SetActive(false);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Focus is reset to No on every entry, so an earlier Yes never carries over.
            FocusOption(Option.No);
            exitDialogTr.gameObject.SetActive(true);
            _buttonsHandler.EnableBothButtons("terminal_continue", "terminal_back");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (_input.leftIsPressedDown)
            {
                FocusOption(Option.Yes);
            }

            // If left and right are both pressed in one frame, right runs second and No wins.
            if (_input.rightIsPressedDown)
            {
                FocusOption(Option.No);
            }

            // Cancel returns before submit is read, so pressing both denies.
            if (_input.cancelIsPressedDown)
            {
                _hackingGameDirector.OnCancelGameRequestDenied();
                return;
            }

            if (!_input.submitIsPressedDown)
            {
                return;
            }

            if (_focusedOption == Option.Yes)
            {
                _hackingGameDirector.OnCancelGameRequestApproved();
            }
            else
            {
                _hackingGameDirector.OnCancelGameRequestDenied();
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            exitDialogTr.gameObject.SetActive(false);
        }

        private void FocusOption(Option option)
        {
            // Black has full alpha, so this also undoes any fade left on the option that loses
            // focus.
            _yes.color = Color.black;
            _no.color = Color.black;
            
            _focusedOption = option;
            // Killing the old tweener stops it from fading the option that lost focus. The new
            // tweener loops forever, fading the focused text to transparent and back in 0.3 s
            // steps.
            _tweener?.Kill();
            TextMeshPro optionWidget = _focusedOption == Option.Yes ? _yes : _no;
            _tweener = optionWidget.DOFade(0.0f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InFlash);
        }
    }
}
