/*
 * Shows the ground attack. MeleeWeapon.OnAttack switches to this state and then passes each attack
 * part and frame here, where the matching sprite is set and the transition sound played.
 */
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    public class Attacking : InlineFsm.State
    {
        private readonly MeleeWeapon.Configuration _configuration;

        public Attacking(MeleeWeapon.Configuration weaponConfiguration, string stateName)
        {
            Name = stateName;
            _configuration = weaponConfiguration;
        }

        public void OnAttack(Vector3 anchorPoint, MeleeWeapon.AttackPart attackPart, int frame)
        {
            // The sound plays on every call with the Transition part, so a caller that reports
            // several Transition frames hears it each time.
            if (attackPart == MeleeWeapon.AttackPart.Transition)
            {
                AudioService.PlaySound(_configuration.attackTransitionEventSound, _configuration.gameObject);            
            }
            
            // Positioning from anchorPoint is done by MeleeWeapon.OnAttack after this returns.
            _configuration.spriteRenderer.sprite = attackPart switch
            {
                MeleeWeapon.AttackPart.Preparation => GetPreparationSpriteForFrame(frame),
                MeleeWeapon.AttackPart.Transition => _configuration.attackTransitionSprite,
                MeleeWeapon.AttackPart.Performed => _configuration.attackPerformSprite,
                MeleeWeapon.AttackPart.Back => GetAttackBackSpriteForFrame(frame),
                _ => null
            };
        }
        
        /// <summary>
        /// Frames 0 to 2 map to the three preparation sprites. Any other frame, such as 5 or -1,
        /// falls back to the first.
        /// </summary>
        private Sprite GetPreparationSpriteForFrame(int frame)
        {
            return frame switch
            {
                0 => _configuration.attackPreparationSprite1,
                1 => _configuration.attackPreparationSprite2,
                2 => _configuration.attackPreparationSprite3,
                _ => _configuration.attackPreparationSprite1
            };
        }

        /// <summary>
        /// Frame 0 gives the first back sprite and every other frame gives the second.
        /// </summary>
        private Sprite GetAttackBackSpriteForFrame(int frame)
        {
            return frame switch
            {
                0 => _configuration.attackBackSprite1,
                _ => _configuration.attackBackSprite2
            };
        }
    }
}
