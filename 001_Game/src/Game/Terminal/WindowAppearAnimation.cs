/*
 * Scales a window sprite from zero up to a target scale, or from that scale down to zero, over
 * half a second with DOTween. The content is hidden when Do starts and is shown again only at the
 * end of a forward animation. The animating flag stays true until the sequence completes, then the
 * optional onComplete callback runs.
 */
using DG.Tweening;
using UnityEngine;

namespace Game.Terminal
{
    public class WindowAppearAnimation
    {
        public enum PlayMode
        {
            FORWARD,
            BACKWARD,
        }

        public bool animating;

        private readonly Transform content;
        private readonly SpriteRenderer window;
        private readonly TweenCallback onComplete;
        private readonly bool drawOnlyBorder;

        private readonly PlayMode _playMode;
        private readonly Sequence _sequence;
        /// <summary>
        /// Uniform target scale for forward play and starting scale for backward play. The default
        /// is 1.
        /// </summary>
        private readonly float _windowScale;

        public WindowAppearAnimation(SpriteRenderer window, Transform content, TweenCallback onComplete,
            bool drawOnlyBorder = true, PlayMode playMode = PlayMode.FORWARD, float windowScale = 1f)
        {
            this.content = content;
            this.window = window;
            this.onComplete = onComplete;
            this.drawOnlyBorder = drawOnlyBorder;
            _playMode = playMode;
            _windowScale = windowScale;
        }

        public void Do()
        {
            content.gameObject.SetActive(false);
            animating = true;


            if (_playMode == PlayMode.FORWARD)
            {
                ForwardAnimation();
                return;
            }

            BackwardAnimation();
        }

        private void ForwardAnimation()
        {
            // Forward always starts from zero scale, whatever the window's current size.
            this.window.transform.localScale = Vector3.zero;
            DOTween.Sequence()
                .Append(this.window.transform.DOScale(_windowScale, 0.5f))
                .AppendCallback(() => { content.gameObject.SetActive(true); })
                .OnComplete(OnAnimationFinished);
        }

        private void BackwardAnimation()
        {
            // Backward snaps to the full scale first. For example, a scale of 1.5 starts at (1.5,
            // 1.5, 1.5) and shrinks to zero.
            this.window.transform.localScale = new Vector3(_windowScale, _windowScale, _windowScale);
            DOTween.Sequence()
                .Append(this.window.transform.DOScale(Vector3.zero, 0.5f))
                .AppendCallback(() => { content.gameObject.SetActive(false); })
                .OnComplete(OnAnimationFinished);
        }

        /// <summary>
        /// animating is cleared before onComplete runs, so the callback already sees the animation
        /// as finished.
        /// </summary>
        private void OnAnimationFinished()
        {
            animating = false;
            onComplete?.Invoke();
        }
    }
}
