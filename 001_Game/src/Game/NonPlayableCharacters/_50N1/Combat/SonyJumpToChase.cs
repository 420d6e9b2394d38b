/*
 * Jump used as the JumpToChase state, with a melee hit while in the air. On entry, it sets the z
 * of the landing position in the bundle to 0 before the base jump reads it. It also builds one hit
 * descriptor with a fresh attack id and finds the "Body" collider. Each Update, it looks for up to
 * 5 hurt boxes overlapping that collider, using the NPC's team as the attacker team. It hits every
 * overlap that has a HitReceiver. The hit sound plays once in a frame where any hit succeeds.
 */
using AK.Wwise;
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters._50N1.Combat
{
    public class SonyJumpToChase : VerticalJump
    {
        public AK.Wwise.Event hitSound;
        private global::Game.Combat.HitDescriptor _hitDescriptor;
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
        private BoxCollider2D _hitBox;

        public override void PerformEnter(DataBundle bundle)
        {
            DataBundle cBundle = bundle.Copy();
            DataBundle cloneBundle = GetDataBundleWithCorrectedPosition(ref cBundle);
            base.PerformEnter(cloneBundle);
            // One descriptor per jump, so every Hit call during this jump uses the same attack id.
            _hitDescriptor = new global::Game.Combat.HitDescriptor(AttackRegistry.GenerateAttackId("50N1_Jump_Attack"), 1,
                _selector.FacingDir, false, false, _selector.Transform, new Vector2(0.3f, 0.2f),
                global::Game.Combat.HitDescriptor.Type.MELEE, _selector);
            _hitBox = _selector.FindColliderComponent("Body");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            var hitDetectionOptions = CollisionOptions.Default;
            hitDetectionOptions.attackerTeam = _selector.combatTeam;

            var found = HitBox.OverlappingHurtBoxesFor(_hitBox, _selector, _hits, hitDetectionOptions);

            if (found == 0)
            {
                return;
            }

            bool hit = false;
            // Colliders without a HitReceiver are skipped. Several successful hits in one frame
            // still play the sound once.
            for (var i = found - 1; i >= 0; i--)
            {
                var receiver = _hits[i].collider.GetComponent<global::Game.Combat.HitReceiver>();
                if (!receiver) continue;
                var hitResult = receiver.Hit(_hitDescriptor);
                if (hitResult.success)
                {
                    hit = true;
                }
            }

            if (hit)
            {
                Services.Audio.AudioService.PlaySound(hitSound);
            }
        }

        /// <summary>
        /// Example: a stored position of (4, 1, 7) becomes (4, 1, 0).
        /// </summary>
        private static DataBundle GetDataBundleWithCorrectedPosition(ref DataBundle dataBundle)
        {
            Vector3 position = dataBundle.GetVector3();
            position.z = 0;
            dataBundle.PutVector3(position);
            return dataBundle;
        }
    }
}
