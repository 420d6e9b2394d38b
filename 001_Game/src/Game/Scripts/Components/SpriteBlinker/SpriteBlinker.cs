using UnityEngine;

namespace Game.Scripts.Components.SpriteBlinker
{
    /// <summary>
    /// Causes a sprite to blink in a short interval of time but for a bigger duration.
    /// The only purpose of this component is to signal to the player something. Like a tip for example. 
    /// </summary>
    public class SpriteBlinker : MonoBehaviour
    {
        public float deactivateBlinkInterval = 1f; 
        public float activatedBlinkInterval = 0.1f;

        public Shader blinkShader;
        public Color blinkColor = Color.white;

        private static readonly int BlinkEnabled = Shader.PropertyToID("_BlinkEnabled");
        private static readonly int BlinkColor = Shader.PropertyToID("_BlinkColor");

        private SpriteRenderer _spriteRenderer;
        private float _timeToNextBlink;
        private Material _material;

        /// <summary>
        /// Reading .material makes a per-renderer material copy, which OnDestroy destroys.
        /// </summary>
        private void Awake()
        {
            _spriteRenderer  = GetComponent<SpriteRenderer>();
            _material = _spriteRenderer.material;
            _timeToNextBlink = deactivateBlinkInterval;
            _material.shader = blinkShader;
            _material.SetColor(BlinkColor, blinkColor);
        }

        private void Update()
        {
            _timeToNextBlink -= Time.deltaTime;
            
            if (_timeToNextBlink > 0)
            {
                return;
            }

            // Flips the _BlinkEnabled shader flag between 0 and 1.
            var blinkEnabled = _spriteRenderer.material.GetInt(BlinkEnabled) == 0 ? 1 : 0;
            
            _spriteRenderer.material.SetInt(BlinkEnabled, blinkEnabled);

            // On turns last activatedBlinkInterval, off turns deactivateBlinkInterval: 0.1 s lit,
            // then 1 s dark with the defaults.
            _timeToNextBlink = blinkEnabled == 0 ? deactivateBlinkInterval : activatedBlinkInterval;
        }

        private void OnDestroy()
        {
            Destroy(_material);
            _material = null;
        }
    }
}
