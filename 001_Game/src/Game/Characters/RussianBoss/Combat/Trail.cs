/*
 * Fades a sprite out after it is enabled, then deactivates it. Each enable restarts a 0.5-second
 * countdown, and the alpha falls in proportion to the remaining time, capped at 0.8. At zero the
 * object turns itself off, which lets a pool reuse it. Both a Unity SpriteRenderer and a
 * tk2dSprite are handled when present.
 */
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat {
	public class Trail : MonoBehaviour {

		void Start() {
			LoadSprite();
		}

		void OnEnable() {
			LoadSprite();
			// Restarting here lets a reactivated object fade again from full.
			_currentProgress = _animationTime;
			SetAlpha(maxAlpha);
		}

		void Update() {
			_currentProgress -= Time.deltaTime;
			if (_currentProgress <= 0) {
				gameObject.SetActive(false);	
				return;
			}
			
			// Linear fade, e.g. with maxAlpha 1 and 0.25 s left, alpha is 0.25 × 1 / 0.5 = 0.5.
			float newAlpha = _currentProgress * maxAlpha / _animationTime;
			SetAlpha(newAlpha);
		}

		private void LoadSprite() {
			// Components are looked up only once; if either is already cached the lookup is
			// skipped.
			if (_sprite || _tk2dSprite) {
				return;
			}
			_sprite = GetComponent<SpriteRenderer>();
			_tk2dSprite = GetComponent<tk2dSprite>();
		}

		private void SetAlpha(float alphaLevel) {
			if (_sprite) {
				var color = _sprite.color;
				// Alpha never exceeds 0.8, even when maxAlpha is higher.
				color.a = Mathf.Min(0.8f, alphaLevel);
				_sprite.color = color;
			}

			if (_tk2dSprite) {
				var color = _tk2dSprite.color;
				color.a = Mathf.Min(0.8f, alphaLevel);
				_tk2dSprite.color = color;
			}
		}

		public float maxAlpha = 1.0f;
		private const float _animationTime = 0.5f;
		
		private SpriteRenderer _sprite;
		private tk2dSprite _tk2dSprite;
		private float _currentProgress;
	}
}
