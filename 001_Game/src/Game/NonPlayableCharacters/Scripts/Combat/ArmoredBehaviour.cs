using System;
using Game.Combat;
using Game.Combat.Common.Scripts;
using JetBrains.Annotations;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using UnityEngine;
using Character = NonPlayableCharacters.Combat.NpcCombatFSM.EnemyType;

namespace Game.NonPlayableCharacters.Scripts.Combat
{
    /// <summary>
    /// Allows to manage armored enemies. Allows to perform just one hit on an armored enemy before breaking the armor.
    /// </summary>
    public class ArmoredBehaviour
    {
        /// <summary>
        /// Unarmored covers both an enemy that never had armour and one whose armour is already
        /// broken.
        /// </summary>
        public enum Result
        {
            Unarmored,
            NoHit,
            Hit,
            BreaksTheArmor
        }

        /// <summary>
        /// Only these enemy types start with armour.
        /// </summary>
        private static readonly Character[] _armoredTypes =
        {
            Character.BW_Armored,
            Character.BW_Tank_Armored,
            Character.BW_Shooter_Armored,
        };

        private const string ARMORED_GAME_OBJECT_NAME = "BrokenArmor";
        private const int LifePointsAfterBreakArmor = 6;
        private readonly SpriteAnimator _armorSpriteAnimator;
        private readonly Selector _selector;
        private readonly IHitHandler _hitHandler;
        private readonly global::Game.Scripts.Components.SpriteClipAnimator _spriteClipAnimator;
        private readonly AnimationsCollection _normalAnimationCollection;
        private readonly AnimationsCollection _armoredAnimationCollection;
        public readonly bool IsArmoredEnemy;

        /// <summary>
        /// The broken-armour object is shown only once the armour has broken, so its active flag
        /// doubles as the broken state.
        /// </summary>
        private bool IsArmorBroken => _armorSpriteAnimator.gameObject.activeSelf;

        public ArmoredBehaviour([NotNull] Selector selector,
            Game.Scripts.Components.SpriteClipAnimator spriteClipAnimator,
            IHitHandler hitHandler, Character enemyType,
            AnimationsCollection armoredAnimationCollection,
            AnimationsCollection normalAnimationCollection)
        {
            _selector = selector;
            // The sprite transform must have a child with this name carrying a SpriteAnimator, or
            // construction fails.
            _armorSpriteAnimator = selector.spriteTr.Find(ARMORED_GAME_OBJECT_NAME).GetComponent<SpriteAnimator>();
            _hitHandler = hitHandler;
            _spriteClipAnimator = spriteClipAnimator;
            _armoredAnimationCollection = armoredAnimationCollection;
            _normalAnimationCollection = normalAnimationCollection;
            IsArmoredEnemy = Array.IndexOf(_armoredTypes, enemyType) != -1;
        }

        /// <summary>
        /// Sets the enemy back to unbroken armour, picking the sprites for its type.
        /// </summary>
        public void ResetSpriteCollection()
        {
            _armorSpriteAnimator.gameObject.SetActive(false);
            UpdateSpriteCollection(IsArmoredEnemy ? _armoredAnimationCollection : _normalAnimationCollection);
        }

        /// <summary>
        /// Check if the hit would break the armor, and if so, modifies the descriptor.
        /// </summary>
        /// <returns> Returns if a hit over the armored character should be applied.</returns>
        public Result OnHit(ref HitDescriptor hit)
        {
            // Without armour the hit passes through unchanged.
            if (!IsArmoredEnemy || IsArmorBroken) return Result.Unarmored;
            if (!_hitHandler.HitWouldAffect(ref hit)) return Result.NoHit;

            // Armour breaks on any special hit, or on a hit that would otherwise kill; at 5 life,
            // a 5 damage hit breaks it.
            bool wouldArmorBreak = hit.damage >= _selector.Character.GetCurrentLife() || hit.isSpecial;

            if (wouldArmorBreak)
            {
                AudioService.PlaySound("SFX_BW_armor_break", _selector.gameObject);
                ConfigureHitThatBreaksTheArmor(ref hit);
                return Result.BreaksTheArmor;
            }

            // A hit on intact armour only stays strong while the enemy is grabbed.
            hit.isStrong = hit.isStrong && _selector.IsGrabbed;
            return Result.Hit;
        }

        /// <summary>
        /// Depending on the damage and the heath of the character, breaks the armor and configures the hit
        /// </summary>
        public void OnGrabThrow(ref HitDescriptor hit)
        {
            if (!IsArmoredEnemy || IsArmorBroken)
                return;

            // A throw breaks the armour only on lethal damage; special throws get no exception
            // here.
            if (hit.damage >= _selector.Character.GetCurrentLife())
            {
                AudioService.PlaySound("SFX_BW_armor_break", _selector.gameObject);
                ConfigureHitThatBreaksTheArmor(ref hit);
            }
        }

        /// <summary>
        /// Prepares the character to lose armor. Basicaly changes its sprite collection, sets the
        /// total health points, and instantiates the activeArmor in order to lose it.
        /// </summary>
        /// <param name="hit">The hit the performs the armor break.</param>
        private void ConfigureHitThatBreaksTheArmor(ref HitDescriptor hit)
        {
            _selector.SpriteAnimator.StopPlaying();
            UpdateSpriteCollection(_normalAnimationCollection);
            // Life is set to 9, and the breaking hit deals 3, leaving 6 after the break.
            _selector.Character.SetTotalHealthPoints(LifePointsAfterBreakArmor + 3); // The +3 it's necesary to perform the first damage :p
            hit.damage = 3;
            // Showing this object also marks the armour as broken for IsArmorBroken.
            _armorSpriteAnimator.gameObject.SetActive(true);
        }

        private void UpdateSpriteCollection(AnimationsCollection collection)
        {
            // Both animators must get the same collection or they show different sprites.
            _selector.SpriteAnimator.collection = collection;
            _spriteClipAnimator.UpdateAnimationCollection(collection);
        }
    }
}
