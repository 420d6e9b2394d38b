/*
 * A single reusable thrown projectile. Spawn reactivates it and sends it sideways at 40 units per
 * second, and Update moves it and runs a hit check about every 0.1 s. Each hurt box found starts a
 * coroutine that pauses the axe while it deals a light hit and, if that lands, a stronger
 * follow-up. The axe deactivates itself after five unpaused seconds, when it stops being visible,
 * or when it reaches a scene edge. Being inactive is what marks it ready for the next throw.
 */
using Game.Combat;
using Game.Combat.Common;
using static Game.Combat.Selectors.Pools.Effects;
using Services.Audio;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_AxeMan.Scripts.Axe
{
    public class Axe : MonoBehaviour
    {
        /// <summary>
        /// The sign carries the throw direction: direction -1 gives -40.
        /// </summary>
        private float speed;

        private Transform _tr;
        private bool _paused;

        private Selector _selector;
        private BoxCollider2D _hitBox;

        /// <summary>
        /// Results buffer reused by every check; the loop reads only the first hitCount entries.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
        private readonly CollisionOptions _collisionOpts = new CollisionOptions{ maxYDifference = 1f, forcedHit = true };
        private const float TIME_TO_CHECK_HIT = 0.1f;
        private const float TIME_TO_AUTO_DISABLE = 5f;
        private float _timeSinceShot;
        private float _timeSinceHitCheck;
       
        /// <summary>
        /// The brain polls this to decide whether a throw is possible.
        /// </summary>
        public bool IsReadyToBeThrown => !gameObject.activeInHierarchy;


        private void Awake()
        {
            _tr = transform;
            _selector = new Selector(_tr, _tr.Find("Sprite"), _tr.Find("Shadow"));
            _hitBox = GetComponent<BoxCollider2D>();
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void Spawn(Vector3 point, int direction)
        {
            // Deactivating the object stops its coroutines, which can leave _paused true from an
            // interrupted hit, so it is cleared here.
            _paused = false;
            speed = 40 * direction;
            _tr.position = point;
            gameObject.SetActive(true);
            _timeSinceHitCheck = 0f;
            _timeSinceShot = 0f;
            Facing.ToDirection(_tr, direction);
            AudioService.PlaySound("SFX_Whoosh");
        }

        private void Update()
        {
            if(_paused)
                return;

            var t = transform;
            var pos = t.position;
            // Movement uses Unity's frame delta, while both timers below use the game's
            // TimeService delta.
            pos.x += speed * Time.deltaTime;
            t.position = pos;


            _timeSinceShot += Entities.Services.Time.TimeService.DeltaTime;
            
            // Both timers advance only while unpaused, so time spent in hit sequences does not
            // count toward the five seconds.
            if (_timeSinceShot >= TIME_TO_AUTO_DISABLE)
            {
                Disable();
                return;
            }
            
            _timeSinceHitCheck += Entities.Services.Time.TimeService.DeltaTime;
            // The strict comparison means a check runs on the first frame after more than 0.1 s
            // has accumulated, then the count restarts in CheckHit.
            if (_timeSinceHitCheck > TIME_TO_CHECK_HIT)
                CheckHit();
        }

        private void CheckHit()
        {
            _timeSinceHitCheck = 0f;
            var currentPos = _tr.position;
            var screenBounds = SceneLimits.Get(currentPos, currentPos);
            // Example: with a left limit of -20, an x of -19 or less counts as reaching the wall.
            bool reachedWall = currentPos.x <= screenBounds.left + 1 || currentPos.x >= screenBounds.right - 1;

            int hitCount = HitBox.OverlappingHurtBoxesFor(_hitBox, _selector, _hits, _collisionOpts);

            // Cancels sequences and any pending wall break left from the previous check before new
            // ones start.
            StopAllCoroutines();
            for (int i = 0; i < hitCount; ++i)
                StartCoroutine(AxeHitTarget(_hits[i].collider.GetComponent<HitReceiver>()));

            if (reachedWall)
            {
                // Hits found in this check play out first; the axe breaks once they are done.
                if (hitCount > 0)
                    StartCoroutine(HitWallAfterHits());
                else
                    HitWall();
            }
        }

        /// <summary>
        /// Each hit coroutine runs synchronously up to its first yield, so a landed hit has already
        /// set _paused. This waits until the pause is released, then breaks the axe.
        /// </summary>
        private System.Collections.IEnumerator HitWallAfterHits()
        {
            while (_paused)
                yield return null;
            HitWall();
        }

        private void HitWall()
        {
            // The effect appears 3 units above the selector, with the selector's y passed
            // separately.
            var hitPos = _selector.Position + new Vector3(0, 3);
            Hits.SpawnRandomAt(hitPos, _selector.Position.y, _selector.FacingDir);
            PlayHitSound();
            Disable();
        }

        /// <summary>
        /// Example: a first hit of 1 damage with a 0.5 s hit pause; if it succeeds, 0.25 s later a
        /// second, strong hit of 2 damage with a fresh id. A failed first hit releases the pause at
        /// once.
        /// </summary>
        private System.Collections.IEnumerator AxeHitTarget(HitReceiver hitReceiver)
        {
            var hit = new HitDescriptor(GenerateAttackId(), 1, Facing.GetDirOf(_tr), false, true, _tr, new(0.4f, 0.6f), type: HitDescriptor.Type.BULLET)
            {
                hitPauseTime = 0.5f
            };
            _paused = true;
            if (hitReceiver.Hit(hit).success)
            {
                PlayHitSound();
                yield return new WaitForSeconds(0.25f);
                hit.id = GenerateAttackId();
                hit.damage = 2;
                hit.isStrong = true;
                hitReceiver.Hit(hit);
                _paused = false;
                PlayHitSound();
            }
            else
            {
                _paused = false;
                yield return null;
            }
        }

        /// <summary>
        /// Unity calls this when the object's renderer stops being seen by any camera.
        /// </summary>
        private void OnBecameInvisible()
        {
            Disable();
        }

        /// <summary>
        /// Every call asks the registry for a new id, so each hit is registered separately.
        /// </summary>
        private static string GenerateAttackId()
        {
            return AttackRegistry.GenerateAttackId("Viking_Axe");
        }

        private void PlayHitSound()
        {
            AudioService.PlaySound("SFX_Punch");
        }
    }
}
