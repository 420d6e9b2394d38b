/*
 * Shows a text label with a sprite behind it, keeps both fully opaque for a while, then fades them
 * out and deactivates itself. SpawnWith resets the text, position, timers and alphas, so one
 * instance can be reused after it hides, as the pool does. Update drives the fade only while the
 * object is active.
 */
using System;

using TMPro;

using UnityEngine;

namespace Game.Common.MessagePointer
{
    public class MessagePointer : MonoBehaviour
    {
        private SpriteRenderer _sprite;
        private TMP_Text _text;
        private Transform _tr;
        private float _keepTime;
        private float _fadeTime;
        private float _timeSinceSpawned;
        /// <summary>
        /// Runs once, after the label has faded out and been deactivated.
        /// </summary>
        private Action _onHideCallback;

        private void Awake()
        {
            _sprite = GetComponentInChildren<SpriteRenderer>();
            _text = GetComponentInChildren<TMP_Text>();
            _tr = transform;
        }

        /// <summary>
        /// Keeps the current position; relies on Awake having cached the transform.
        /// </summary>
        public void SpawnWith(string text, float keepTime = .5f, float fadeTime = 1f, Action onHide = null)
        {
            SpawnWith(text, _tr.position, keepTime, fadeTime, onHide);
        }

        public void SpawnWith(string text, Vector3 position, float keepTime = .5f, float fadeTime = 1f, Action onHide = null)
        {
            _text.text = text;
            transform.position = position;
            _keepTime = keepTime;
            _fadeTime = fadeTime;
            _timeSinceSpawned = 0;
            _onHideCallback = onHide;
            var spriteColor = _sprite.color;
            var textColor = _text.color;
            spriteColor.a = 1;
            textColor.a = 1;
            _sprite.color = spriteColor;
            _text.color = textColor;
            gameObject.SetActive(true);
        }

        private void Update()
        {
            _timeSinceSpawned += Time.deltaTime;

            if (_timeSinceSpawned < _keepTime)
                return;
            
            // fadeTime is a rate per second, not a duration: with 1 the alpha goes from 1 to 0 in
            // about a second, with 2 in half a second.
            var deltaFade = (Time.deltaTime * _fadeTime);
            var spriteColor = _sprite.color;
            spriteColor.a = Mathf.Max(0, spriteColor.a - deltaFade);
            var textColor = _text.color;
            textColor.a = Mathf.Max(0, textColor.a - deltaFade);

            _sprite.color = spriteColor;
            _text.color = textColor;

            // Both alphas start at 1 and drop by the same step, so they reach zero on the same
            // frame.
            if (spriteColor.a != 0 || textColor.a != 0)
                return;

            gameObject.SetActive(false);
            _onHideCallback?.Invoke();
        }
    }
}
