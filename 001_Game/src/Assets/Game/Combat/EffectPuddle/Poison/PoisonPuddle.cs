/*
 * Slows and poisons up to ten characters whose feet enter its trigger while vertically aligned
 * with it, and removes both effects when they leave or when the puddle is disabled. After three
 * seconds enabled, it fades its sprite's alpha over about three more seconds and then deactivates
 * itself, which clears every affected entry. Each enable restores full colour, zeroes the timer
 * and picks one of two idle animations, so a reused pooled puddle starts fresh.
 */
using Game.Common;
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using System.Collections;
using UnityEngine;

namespace Assets.Game.Combat.EffectPuddle.Poison
{
    public class PoisonPuddle : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;
        private SpriteAnimator _spriteAnimator;
        private float _timeSinceEnabled;
        private Transform _tr;

        private const float TimeToBePresent = 3f;
        private const float SPEED_MODIFIER = 0.5f;

        /// <summary>
        /// Fixed slots, where null means free; once all ten hold modifiers, a further character
        /// stepping in is not affected.
        /// </summary>
        private readonly Modifiers[] _affectedEntities = new Modifiers[10];
        private bool _affecting = false;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _spriteAnimator = GetComponent<SpriteAnimator>();
            _tr = transform;
        }

        private void OnEnable()
        {
            _spriteRenderer.color = Color.white;
            _timeSinceEnabled = 0f;

            // Each idle variant gets roughly even odds.
            string animationName = Random.Range(0f, 1f) > 0.5 ? "Idle1" : "Idle2";
            _spriteAnimator.Play(animationName, 0, -1, true);
            StartCoroutine(AffectEntities());
        }

        private void OnDisable()
        {
            // Removal comes before stopping coroutines so nobody keeps the slow or poison after
            // the puddle vanishes or returns to its pool.
            RemoveAllAffectedModifiers();
            _affecting = false;
            StopAllCoroutines();
        }

        private void Update()
        {
            HandlePresence();
        }

        private void HandlePresence()
        {
            _timeSinceEnabled += Time.deltaTime;

            if (_timeSinceEnabled < TimeToBePresent)
            {
                return;
            }

            Color color = _spriteRenderer.color;
            // Starting at alpha 1, each frame subtracts delta divided by 3, so the fade takes
            // about three seconds and the puddle lasts about six in all.
            color.a = Mathf.Max(color.a - Time.deltaTime / TimeToBePresent, 0f);
            _spriteRenderer.color = color;

            // Deactivating runs OnDisable, which strips the modifiers from everyone still standing
            // in the puddle.
            if (color.a <= 0)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Applies the needed modifiers to the affected entities in sequence.
        /// </summary>
        private IEnumerator AffectEntities()
        {
            while (_affecting)
            {
                foreach (var modifiers in _affectedEntities)
                {
                    if (modifiers != null)
                    {
                        modifiers.ModifyMovement(SPEED_MODIFIER);
                        modifiers.EnablePoison();
                    }
                }
                yield return null;
            }
        }

        private void OnTriggerEnter2D(Collider2D hitCollider)
        {
            // Only feet colliders count; other colliders on the same character are ignored.
            Feet touchingFeet = hitCollider.GetComponent<Feet>();
            if (!touchingFeet)
            {
                return;
            }

            Selector combatSelector = touchingFeet.combatSelector;

            // Immune characters are never stored, so they are neither slowed nor poisoned.
            if (combatSelector == null || combatSelector.Modifiers.immuneToPoison)
            {
                return;
            }

            // A trigger overlap alone is not enough; the puddle and the character must also be
            // within the default maximum Y difference.
            if (!MathUtil.AreYAligned(_tr.position.y, combatSelector.Transform.position.y, CollisionOptions.Default.maxYDifference))
            {
                return;
            }

            AddModifierToEmptyPosition(touchingFeet.combatSelector.Modifiers);
        }

        private void OnTriggerExit2D(Collider2D hitCollider)
        {
            Feet touchingFeet = hitCollider.GetComponent<Feet>();
            if (!touchingFeet)
            {
                return;
            }

            if (touchingFeet.combatSelector == null)
            {
                return;
            }

            // Exit checks neither immunity nor alignment; if these modifiers were never stored,
            // removal finds no slot and changes nothing.
            RemoveModifierFromAffected(touchingFeet.combatSelector.Modifiers);
        }

        private void AddModifierToEmptyPosition(Modifiers modifiers)
        {
            //Parsing in reverse should be faster
            for (var i = _affectedEntities.Length - 1; i >= 0; --i)
            {
                // The slow and poison are applied once, when the slot is filled. Entering twice
                // fills two slots, and that applies both effects twice.
                if (_affectedEntities[i] == null)
                {
                    modifiers.ModifyMovement(SPEED_MODIFIER);
                    modifiers.EnablePoison();
                    _affectedEntities[i] = modifiers;
                    return;
                }
            }
        }

        private void RemoveAllAffectedModifiers()
        {
            //Parsing in reverse should be faster
            for (var i = _affectedEntities.Length - 1; i >= 0; --i)
            {
                if (_affectedEntities[i] == null)
                {
                    continue;
                }
                // Removing one set of modifiers also nulls its duplicates, so the loop skips them
                // when it reaches those slots.
                RemoveModifierFromAffected(_affectedEntities[i]);
            }
        }

        private void RemoveModifierFromAffected(Modifiers modifiers)
        {
            //Parsing in reverse should be faster
            for (var i = _affectedEntities.Length - 1; i >= 0; --i)
            {
                if (_affectedEntities[i] == modifiers)
                {
                    // Every slot holding the same modifiers is cleared and reverted, so a
                    // duplicate entry gets one removal call per slot.
                    modifiers.RemoveMovementModifier();
                    modifiers.DisablePoison();
                    _affectedEntities[i] = null;
                }
            }
        }
    }
}
