/*
 * Drives a UI life bar made of a container at "Canvas/Elements" with optional Face, Mask, Bar and
 * Fill children. The container's anchored position at construction is taken as the visible spot.
 * Hiding slides the container away by a fixed offset or fades the bar and mask, showing brings it
 * back, and IsVisible compares the current position with that spot. UpdateProgress moves the bar
 * quickly and lets Fill trail behind as a delayed indicator. As a struct, the fill sequence it
 * stores lives only in the copy the call is made on, so keep it in a field and call through that.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

namespace Game.Common.UI
{
    public struct CharacterLifeBar
    {
        private readonly RectTransform _elementsContainer;
        
        private readonly Animator _faceAnimator;
        private readonly Image _mask;
        private readonly Image _bar;
        private readonly Image _fill;
        
        private readonly string _hurtAnimation;

        /// <summary>
        /// Captured once from the container's position at construction; every show and hide offset
        /// is measured from it.
        /// </summary>
        private readonly Vector2 _visiblePosition;
        private readonly AnimationType _animationType;

        /// <summary>
        /// Restarted by every UpdateProgress call, so only the newest delayed fill runs.
        /// </summary>
        private Sequence _fillSequence;
        
        private readonly TweenCallback _onFillAnimationFinished;

        /// <summary>
        /// Missing Face, Mask, Bar or Fill children yield null; the hurt animation name and the
        /// fill callback take their defaults.
        /// </summary>
        public static CharacterLifeBar From(Transform barElements, AnimationType animationType = AnimationType.FromTop)
        {
            var container = barElements.Find("Canvas/Elements").GetComponent<RectTransform>();
            var faceAnimator = container.Find("Face")?.GetComponent<Animator>();
            var mask = container.Find("Mask")?.GetComponent<Image>();
            var bar = container.Find("Bar")?.GetComponent<Image>();
            var fill = container.Find("Fill")?.GetComponent<Image>();

            return new CharacterLifeBar
            (
                container: container,
                bar: bar,
                mask: mask,
                faceAnimator: faceAnimator,
                animationType: animationType,
                fill:fill
            );
        }

        public CharacterLifeBar
        (
            RectTransform container, 
            Image bar,
            Image mask = null,
            Animator faceAnimator = null,
            AnimationType animationType = AnimationType.FromTop, 
            string hurtAnimation = "Hurt",
            Image fill = null,
            TweenCallback onFillAnimationFinished = null
        )
        {
            _elementsContainer = container;
            
            _bar = bar;
            _mask = mask;
            _faceAnimator = faceAnimator;
            _visiblePosition = _elementsContainer.anchoredPosition;
            _animationType = animationType;
            _hurtAnimation = hurtAnimation;

            _fill = fill;
            _fillSequence = null;
            _onFillAnimationFinished = onFillAnimationFinished;
        }

        /// <summary>
        /// Returns at once, without calling onFinished, when the container already sits at the
        /// visible position.
        /// </summary>
        public void Show(bool animated = true, TweenCallback onFinished = null)
        {
            if(IsVisible)
                return;
            
            if (animated)
                PlayShowAnimationByType(onFinished);
            else
            {
                _elementsContainer.anchoredPosition = _visiblePosition;
                _elementsContainer.gameObject.SetActive(true);
                onFinished?.Invoke();
            }
        }
        /// <summary>
        /// Hiding moves or fades the container but never deactivates it.
        /// </summary>
        public void Hide(bool animated = true)
        {
            if(!IsVisible)
                return;
            
            PlayHideAnimationByType(animated);
        }
        
        /// <summary>
        /// Stops running fill tweens on both images and snaps them to the value, with no trailing
        /// animation.
        /// </summary>
        public void ResetBarsTo(float remainingPercentage)
        {
            _bar.DOKill();
            _bar.fillAmount = remainingPercentage;
            
            if(!_fill)
                return;
            
            _fill.DOKill();
            _fill.fillAmount = remainingPercentage;
        }

        /// <summary>
        /// Example: bar at 0.8 and a hit to 0.6. The bar goes from 0.8 to 0.6 in 0.1 s, Fill stays
        /// at 0.8 for 1.5 s, drops to 0.6 in 0.1 s, and the callback runs 1 s later. A new call
        /// within that time restarts the 1.5 s wait.
        /// </summary>
        public void UpdateProgress(float remainingPercentage, bool resetFill = false)
        {
            _bar.DOKill();
            _bar.DOFillAmount(remainingPercentage, .1f);

            if(!_fill)
                return;
            
            // A local function in a struct cannot use this instance's fields, so the image is
            // copied to a local that it can capture.
            var fill = _fill;

            if(resetFill)
            {
                // The bar's tween has not advanced yet, so this snaps Fill to the bar's value from
                // before this update.
                _fill.fillAmount = _bar.fillAmount;
            }
            
            _fill.DOKill();
            _fillSequence?.Kill();
            _fillSequence = DOTween.Sequence()
                .AppendInterval(1.5f)
                .Append(DOFillAmount())
                .AppendInterval(1f)
                .OnComplete(_onFillAnimationFinished);

            return;

            Tweener DOFillAmount() { return fill.DOFillAmount(remainingPercentage, .1f).SetEase(Ease.Flash); }
        }
  
        private void PlayShowAnimationByType(TweenCallback onFinished = null)
        {
            // Activated first so that the slide or fade can be seen.
            _elementsContainer.gameObject.SetActive(true);

            switch (_animationType)
            {
                case AnimationType.FromLeft:
                    ShowFromLeft(onFinished);
                    break;
                case AnimationType.FromTop:
                    ShowFromTop(onFinished);
                    break;
                case AnimationType.FromBottom:
                    ShowFromBottom(onFinished);
                    break;
                case AnimationType.Fade:
                    ShowFromFade(onFinished);
                    break;
                default:
                    ShowFromTop(onFinished);
                    break;
            }
        }

        private void PlayHideAnimationByType(bool animated)
        {
            switch (_animationType)
            {
                case AnimationType.FromLeft:
                    HideFromLeft(animated);
                    break;
                case AnimationType.FromTop:
                    HideFromTop(animated);
                    break;
                case AnimationType.FromBottom:
                    HideFromBottom(animated);
                    break;
                case AnimationType.Fade:
                    HideFromFade(animated);
                    break;
                default:
                    HideFromTop(animated);
                    break;
            }
        }

        /// <summary>
        /// The three slide variants share one tween to the visible spot; the starting point is
        /// wherever the matching hide left the container.
        /// </summary>
        private void ShowFromLeft(TweenCallback onFinished = null)
        {
            ToVisiblePos(onFinished);
        }
        private void ShowFromTop(TweenCallback onFinished = null)
        {
            ToVisiblePos(onFinished);
        }
        private void ShowFromBottom(TweenCallback onFinished = null)
        {
            ToVisiblePos(onFinished);
        }
        private void ShowFromFade(TweenCallback onFinished = null)
        {
            _bar.DOFade(1, 1);
            
            // onFinished is attached to the mask's fade, so it runs only when a mask exists.
            if(_mask)
                _mask.DOFade(1, 1).OnComplete(onFinished);
        }


        private void ToVisiblePos(TweenCallback onFinished = null)
        {
            _elementsContainer.DOAnchorPos(_visiblePosition, 1).OnComplete(onFinished);
        }
        
        private void HideFromTop(bool animated)
        {
            // Hidden positions are 100 units above for FromTop, 100 below for FromBottom and 300
            // to the left for FromLeft, all reached in 1 s when animated.
            Vector2 endPosition = _visiblePosition + new Vector2(0, 100f);

            if(!animated)
            {
                _elementsContainer.anchoredPosition = endPosition;
            }
            else
            {
                _elementsContainer.DOAnchorPos(endPosition, 1);
            }
        }
        private void HideFromBottom(bool animated)
        {
            Vector2 endPosition = _visiblePosition - new Vector2(0, 100f);

            if(!animated)
            {
                _elementsContainer.anchoredPosition = endPosition;
            }
            else
            {
                _elementsContainer.DOAnchorPos(endPosition, 1);
            }
        }
        private void HideFromLeft(bool animated)
        {
            Vector2 endPosition = _visiblePosition + new Vector2(-300, 0f);

            if(!animated)
            {
                _elementsContainer.anchoredPosition = endPosition;
            }
            else
            {
                _elementsContainer.DOAnchorPos(endPosition, 1);
            }
        }
        private void HideFromFade(bool animated)
        {
            if(!animated)
            {
                // Both images get the bar's color with alpha 0, so the mask also takes the bar's
                // RGB.
                Color color = _bar.color;
                color.a = 0;
                _bar.color = color;
                if(_mask)
                    _mask.color = color;
            }
            else
            {
                _bar.DOFade(0, 1);
                if(_mask)
                    _mask.DOFade(0, 1);
            }
        }


        /// <summary>
        /// While a slide tween is moving the container, it counts as not visible.
        /// </summary>
        private bool IsVisible => _elementsContainer.anchoredPosition == _visiblePosition;
        public enum AnimationType
        {
            FromTop,
            FromLeft,
            Fade,
            FromBottom
        }
        
        
        

    }
}
