/*
 * Displays a short toast with text and an icon that pops in, stays for WAIT_TIME seconds and
 * shrinks away, then reports back to a flow handler. The flow handler is static, so Configure on
 * any instance sets it for all, and it must be set before the first animation finishes. Both Show
 * overloads fill the text and image and then call Animate.
 */
using Game.Combat.Common;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

namespace Game.Notifications
{

    public class MinorNotification : MonoBehaviour, IConfigurable<IMinorNotificationFlowHandler>
    {
        private const float WAIT_TIME = 5f;
        private static IMinorNotificationFlowHandler _flowHandler;

        private TMP_Text _text;
        private TMP_Text _textComponent
        {
            get
            {
                if (!_text)
                {
                    _text = GetComponentInChildren<TMP_Text>();
                }
                return _text;
            }
        }

        private Image _image;
        private Image _imageComponent
        {
            get
            {
                if (!_image)
                {
                    _image = transform.Find("Image")
                        .GetComponent<Image>();
                }
                return _image;
            }
        }


        public void Configure(IMinorNotificationFlowHandler flowHandler)
        {
            _flowHandler = flowHandler;
        }

        public void Show(string text, string pictureId = "", float fontSize = 6f) 
        {
            _textComponent.fontSize = fontSize;
            
            _textComponent.text = text;

            // An empty pictureId loads the default notification_icon sprite; otherwise the id is a
            // Resources path, and a missing or non-sprite asset leaves the sprite null.
            if (pictureId != string.Empty)
                _imageComponent.sprite = Resources.Load(pictureId, typeof(Sprite)) as Sprite;
            else
                _imageComponent.sprite = Resources.Load<Sprite>("notification_icon");

            Animate();
        }

        /// <summary>
        /// Unlike the other overload, leaves the font size as set by the last call.
        /// </summary>
        public void Show(string text, Sprite pictureSprite)
        {
            _textComponent.text = text;

            _imageComponent.sprite = pictureSprite;

            Animate();
        }

        private void Animate()
        {
            transform.localScale = new Vector3(0f, 0f, 0f);

            gameObject.SetActive(true);

            // Starting from scale zero: 0.2 s scale up, 5 s hold, 0.1 s scale down, so the toast
            // is gone after 5.3 s.
            DOTween.Sequence()
                .Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f))
                .AppendInterval(WAIT_TIME)
                .Append(transform.DOScale(Vector3.zero, 0.1f))
                .OnComplete(() => 
    {
                    gameObject.SetActive(false);
                    _flowHandler.OnClose(this);
                });
        }
    }
}
