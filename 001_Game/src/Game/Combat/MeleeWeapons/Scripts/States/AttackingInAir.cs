/*
 * Air counterpart of Attacking. MeleeWeapon.OnAirAttack enters this state and forwards each part
 * and frame. The state sets the matching sprite from five preparation, one transition, two perform
 * and two back sprites, and plays the transition sound on Transition calls.
 */
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.MeleeWeapons.Scripts.States
{
    public class AttackingInAir : InlineFsm.State
    {
        private readonly MeleeWeapon.Configuration _configuration;

        public AttackingInAir(MeleeWeapon.Configuration weaponConfiguration, string stateName)
        {
            Name = stateName;
            _configuration = weaponConfiguration;
        }

        public void OnAttack(Vector3 anchorPoint, MeleeWeapon.AttackPart attackPart, int frame)
        {
            // Like the ground attack, the sound repeats for each Transition call.
            if (attackPart == MeleeWeapon.AttackPart.Transition)
            {
                AudioService.PlaySound(_configuration.attackTransitionEventSound, _configuration.gameObject);            
            }
            
            _configuration.spriteRenderer.sprite = attackPart switch
            {
                MeleeWeapon.AttackPart.Preparation => GetPreparationSpriteForFrame(frame),
                MeleeWeapon.AttackPart.Transition => _configuration.airAttackTransitionSprite1,
                MeleeWeapon.AttackPart.Performed => GetSpritePerformedForFrame(frame),
                MeleeWeapon.AttackPart.Back => GetAttackBackSpriteForFrame(frame),
                _ => null
            };
        }
        
        /// <summary>
        /// Frames 0 to 4 select preparation sprites 1 to 5. Frame 7 or a negative frame falls back
        /// to sprite 1.
        /// </summary>
        private Sprite GetPreparationSpriteForFrame(int frame)
        {
            return frame switch
            {
                0 => _configuration.airAttackPreparationSprite1,
                1 => _configuration.airAttackPreparationSprite2,
                2 => _configuration.airAttackPreparationSprite3,
                3 => _configuration.airAttackPreparationSprite4,
                4 => _configuration.airAttackPreparationSprite5,
                _ => _configuration.airAttackPreparationSprite1
            };
        }

        /// <summary>
        /// Frame 0 shows the first perform sprite; frames 1, 2, 3 and beyond all hold the second.
        /// </summary>
        private Sprite GetSpritePerformedForFrame(int frame)
        {
            return frame switch
            {
                0 => _configuration.airAttackPerformSprite1,
                _ => _configuration.airAttackPerformSprite2
            };
        }

        /// <summary>
        /// Frame 0 gives the first back sprite and every other frame gives the second.
        /// </summary>
        private Sprite GetAttackBackSpriteForFrame(int frame)
        {
            return frame switch
            {
                0 => _configuration.airAttackBackSprite1,
                _ => _configuration.airAttackBackSprite2
            };
        }
    }
}
