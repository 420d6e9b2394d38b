/*
 * Shows a button-mash prompt while the player is held by a grabber and counts grab-button presses
 * until the grabber agrees to let go. Initialize caches the prompt objects and builds tweens with
 * auto-kill off so they can be reused across entries. PerformEnter reads the grabber from the
 * bundle, mirrors the prompt to the facing direction and starts a looping pulse on the label.
 * After ten presses, each frame asks the grabber to release and switches to RELEASED once it
 * accepts. Exiting asks the grabber to force a release and hides the prompt, and OnDestroy kills
 * the tweens.
 */
using Game.Combat.Grabbing;
using Game.Scripts.Components.ClipAnimators;
using ScrapRiders.GameGUI.ControlButtons;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Game.Combat.Common;
using TMPro;

namespace Game.Combat.Player.Scripts.States
{
    public class Grabbed : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private Transform _button;
        private RectTransform _labelTr;
        private TMP_Text _grabbedLabel;

        private Sequence _sequence;
        private IGrabber _grabber;
        
        /// <summary>
        /// Presses needed before a release is requested; the count resets to zero on each entry.
        /// </summary>
        private const int TOTAL_TIMES_TO_RELEASE = 10;
        private int _timesPressed;
        private Tweener _pressButtonTweener;
        private TweenerCore<Vector3, Vector3, VectorOptions> _labelTweener;
        private PlatformKeyPadSetter _keyPadSetter;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            
            _button = transform.Find("ButtonToSmash");
            _labelTr = transform.Find("Label").GetComponent<RectTransform>();
            _grabbedLabel = _labelTr.GetComponent<TMP_Text>();
            _button.gameObject.SetActive(false);
            _labelTr.gameObject.SetActive(false);

            // Its start and end values are rewritten on every entry, so it must stay alive instead
            // of auto-killing.
            _labelTweener = _labelTr.transform.DOScale(0, 0.05f)
                .SetAutoKill(false);
            
            // Passing -1 loops makes the yoyo pulse repeat until the sequence is killed.
            _sequence = DOTween.Sequence()
                .Append(_labelTweener)
                .SetLoops(-1, LoopType.Yoyo)
                .Pause()
                .SetAutoKill(false);

            _keyPadSetter = GetComponentInChildren<PlatformKeyPadSetter>(true);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _grabber = bundle.GetObject() as IGrabber;
            _button.gameObject.SetActive(true);
            _labelTr.gameObject.SetActive(true);
            
            _grabbedLabel.text = LocalizationManager.GetLocalizedValue("player_grabbed_press_button"); 
            
            _clipAnimator.PlayAnimation("Grabbed");
            _keyPadSetter.enabled = true;
            
            var direction = _selector.FacingDir;
            _timesPressed = 0;
            
            // The press tween bakes in the facing sign, so each entry kills the old one and builds
            // a new one.
            _pressButtonTweener?.Kill();
            // With direction 1 the target is (-0.8, 0.8, 0.8); two yoyo loops go there and back in
            // 0.04 s.
            _pressButtonTweener = _button.transform.DOScale(new Vector3(0.8f * -direction, 0.8f, 0.8f), 0.02f)
                .SetLoops(2, LoopType.Yoyo)
                .SetAutoKill(false);
                
            // A negative x scale mirrors the prompt when the player faces left.
            _button.localScale = new Vector3(direction, 1, 1);
            _labelTr.localScale = new Vector3(direction, 1, 1);

            // The label pulses between full size and 80% with the facing sign kept, e.g. direction
            // -1 goes from (-1, 1, 1) to (-0.8, 0.8, 0.8).
            _labelTweener.startValue = _labelTr.localScale;
            _labelTweener.endValue = new Vector3(0.8f * direction, 0.8f, 0.8f);
            _sequence.Play();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            
            if (InputService.HandlerForCombat.grabButtonIsPressedDown)
            {
                _timesPressed++;
                
                var direction = _selector.FacingDir;
                // Resets the scale before each restart so every press pulse starts from the same
                // size.
                _button.localScale =  new Vector3(direction, 1, 1);
                _pressButtonTweener.Restart();
            }

            // Short-circuit evaluation asks the grabber only once the count is reached; if it
            // refuses, it is asked again on each later frame.
            if (_timesPressed >= TOTAL_TIMES_TO_RELEASE && _grabber.OnRequestedRelease())
            {
                _selector.CombatStateMachine.SetCurrentState(RastCombat.States.RELEASED, true);
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // The null check covers an entry bundle whose object was not an IGrabber.
            _grabber?.OnRequestForceRelease();
            _keyPadSetter.enabled = false;
            _button.gameObject.SetActive(false);
            _labelTr.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            _labelTweener?.Kill();
            _labelTweener = null;

            _sequence?.Kill();
            _sequence = null;
            
            _pressButtonTweener?.Kill();
            _pressButtonTweener = null;
        }
    }
}
