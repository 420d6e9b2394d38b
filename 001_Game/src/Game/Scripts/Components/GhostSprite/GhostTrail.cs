/*
 * Emits a trail of afterimages behind a sprite renderer by reusing a fixed pool of GhostSprite
 * objects under a child named Sprites. SpawnWith sets the renderer, interval, timings and color,
 * then enables the component. Update counts the interval down and spawns from the first free
 * ghost. Deactivate stops new spawns, while ghosts already shown finish fading on their own.
 */
using System;
using UnityEngine;

namespace Game.Scripts.Components.GhostSprite
{
    public class GhostTrail : MonoBehaviour
    {
        public Color defaultColor = Color.cyan; 
        public GhostSprite[] _ghostSprites;
        
        public SpriteRenderer _currentRenderer;
        
        private float _spawnInterval;
        
        private float _spriteKeepTime;
        private float _spriteFadeTime;
        
        public Color fadeColor { get; set; }

        private float _timeToSpawn;

        private void Awake()
        {
            // The pool is fixed at Awake, and every ghost starts inactive so all are free.
            _ghostSprites = transform.Find("Sprites").GetComponentsInChildren<GhostSprite>();

            foreach (var spriteRenderer in _ghostSprites)
            {
                spriteRenderer.gameObject.SetActive(false);
            }
        }

        public void SpawnWith(SpriteRenderer spriteRenderer,
            float spawnInterval = 0.02f,
            Color fadeColor = default,
            float spriteKeepTime = GhostSprite.DEFAULT_TIME_TO_KEEP,
            float spriteFadeTime = GhostSprite.DEFAULT_TIME_TO_FADE)
        {
            _currentRenderer = spriteRenderer;
            
            _spawnInterval = spawnInterval;
            // The first ghost appears one interval after the call, not immediately.
            _timeToSpawn = _spawnInterval;
            
            _spriteKeepTime = spriteKeepTime;
            _spriteFadeTime = spriteFadeTime;

            // The default argument is transparent black, so passing no color, or exactly that
            // color, uses defaultColor.
            this.fadeColor = fadeColor == default ? defaultColor : fadeColor;

            enabled = true;
        }

        public void Deactivate()
        {
            enabled = false;
        }
        
        private void Update()
        {
            if (!_currentRenderer)
            {
                return;
            }

            if (_timeToSpawn > 0)
            {
                _timeToSpawn -= Time.deltaTime;
                return;
            }
            
            SpawnSprite();
        }

        private void SpawnSprite()
        {
            var ghostSprite = Array.Find(_ghostSprites, spriteRenderer => 
                !spriteRenderer.gameObject.activeInHierarchy);
                
            // When every ghost is still visible nothing spawns. The countdown stays at or below
            // zero, so the spawn is retried next frame.
            if (!ghostSprite)
            {
                return;
            }
                    
            ghostSprite.Spawn(_currentRenderer, fadeColor, _spriteKeepTime, _spriteFadeTime);
            _timeToSpawn = _spawnInterval;
        }
    }
}
