/*
 * One rock of a rock wave. While the rock is enabled, its trigger collider hits any hurt box that
 * is vertically aligned with it. When its sprite animation fires the "Break" trigger, it stops
 * hitting, fades out over one second and deactivates. RockShot names each rock with the attack id
 * of its wave, and this script passes that name on as the hit's id.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Common;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using UnityEngine;
using DG.Tweening;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.Rocks.Rock
{
    public class EmergingRock : MonoBehaviour
    {
        public AK.Wwise.Event appearSound;

        private Transform _tr;
        private Collider2D _collider2D;
        private SpriteRenderer _spriteRenderer;

        private float _timeWhenAwake;

        private void Awake()
        {
            _tr = transform;
            _collider2D = GetComponent<Collider2D>();
            Transform spriteHolder = _tr.Find("Sprite");
            _spriteRenderer = spriteHolder.GetComponent<SpriteRenderer>();
            spriteHolder.GetComponent<SpriteAnimator>().onAnimationTrigger += OnAnimationFinished;
            // Recorded so that OnEnable skips the appear sound during the first second after
            // Awake.
            _timeWhenAwake = Time.time;
        }

        private void OnEnable()
        {
            // Collider and colour are reset on every enable, because an earlier break disabled the
            // collider and faded the sprite to transparent.
            _collider2D.enabled = true;
            _spriteRenderer.color = Color.white;
            if (Time.time - _timeWhenAwake > 1f)
            {
                AudioService.PlaySound(appearSound);
            }
        }

        private void OnDisable()
        {
            _collider2D.enabled = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer != CombatLayers.HURT_BOX_MASK_INDEX)
            {
                return;
            }
            HitReceiver hitReceiver = other.GetComponent<HitReceiver>();
            // Targets that AreYAligned rejects with a tolerance of 1 are ignored.
            if (!_tr.AreYAligned(hitReceiver.Selector.Transform, 1f))
            {
                return;
            }

            // name is used as the attack id, so all rocks from one RockShot share the same id.
            HitDescriptor hitDescriptor =
                new HitDescriptor(name, 6, Facing.GetDirOf(_tr), true, false, _tr, new Vector2(0.5f, 0.8f),
                    HitDescriptor.Type.MELEE) {hitPauseTime = 0.3f};
            hitReceiver.Hit(hitDescriptor);
        }

        private void OnAnimationFinished(int frame, SpriteAnimator.AnimationTrigger trigger)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if (trigger.stringValue != "Break")
            {
                return;
            }
            // The collider is turned off before the fade, so a breaking rock deals no more hits.
            _collider2D.enabled = false;
            
            _spriteRenderer.DOFade(0f, 1f).OnComplete(() =>
                gameObject.SetActive(false));
        }
    }
}
