/*
 * Holds the per-character status effects that change combat: a poison effect that deals periodic
 * damage, a speed multiplier read by the Selector's movement methods, and a push applied during
 * physics steps that decays each step. The owner must call Update every frame for poison ticks and
 * FixedUpdate every physics step for the push, because neither runs on its own. Reset clears all
 * three effects together.
 */
using Entities.Services.Time;
using Game.Combat.Common;
using Game.Player;
using Services.Audio;
using UnityEngine;

namespace Game.Combat
{
    public class Modifiers
    {
        private const int NO_MOVEMENT_MODIFIER = 1;
        
        /// <summary>
        /// A mutable struct that is stored in the poison field and called through it directly, so
        /// its timer and enabled flag persist between calls.
        /// </summary>
        private struct Poison
        {
            private readonly Selector _selector;
            private          float          _timeSinceCausedDamage;
            private const    int            Damage                 = 1;
            private const    float          TimeBetweenDamage      = 0.5f;
            private readonly Color          _poisonedColor;
            private          bool           _enabled;
            
            public Poison(Selector selector)
            {
                _selector              = selector;
                _enabled               = false;
                _timeSinceCausedDamage = 0;
                _poisonedColor         = new Color(0.6f, 1f, 0.5f);
            }

            /// <summary>
            /// Calling this again while already poisoned restarts the damage timer, which delays
            /// the next tick. The tint replaces whatever color the sprite had before.
            /// </summary>
            public void Enable()
            {
                _timeSinceCausedDamage                = 0;
                _selector.SpriteRenderer.color = _poisonedColor;
                if (_selector is PlayerSelector)
                {
                    AudioService.PlaySound("SFX_PoisonStart");
                }
                _enabled                              = true;
            }

            public void Disable()
            {
                // Sets the sprite to white instead of restoring an earlier tint, even if poison
                // was not enabled.
                _selector.SpriteRenderer.color = Color.white;
                _enabled                              = false;
            }

            public void Update(float deltaTime)
            {
                if(!_enabled) return;
                _timeSinceCausedDamage += deltaTime;

                // Example: with a deltaTime of 0.2 the timer reads 0.2, 0.4, then 0.6. On the
                // third frame 1 damage is dealt and the timer goes back to 0, which drops the 0.1
                // overshoot.
                if (_timeSinceCausedDamage < TimeBetweenDamage) return;
                
                _timeSinceCausedDamage = 0;
                    // Each tick builds a hit with a fresh attack id, aimed at the poisoned
                    // character's own transform, with a zero vector.
                    var poisonHitData = new HitDescriptor(AttackRegistry.GenerateAttackId("Poison"), Damage, Damage, false, false, _selector.Transform, Vector2.zero, HitDescriptor.Type.EFFECT)
                {
                    subType = HitDescriptor.SubType.POISON
                };
                    _selector.HitReceiver.Hit(poisonHitData);
            }
        }
        
        private Poison          poison;
        public bool immuneToPoison { get; set; }
        private readonly Selector     _selector;
        /// <summary>
        /// Speed multiplier applied by the Selector's movement methods; a value of 1 leaves speed
        /// unchanged.
        /// </summary>
        private          float        movement             = 1f;
        private          Vector2      _autoMoveSpeed        = Vector2.zero;
        
        public Modifiers(Selector selector)
        {
            this._selector = selector;
            poison         = new Poison(this._selector);
        }

        public void Update()
        {
            // Poison ticks follow TimeService.DeltaTime, not Time.deltaTime.
            poison.Update(TimeService.DeltaTime);
        }

        public void FixedUpdate()
        {
            // Vector2 equality in Unity is approximate, so the push stops once the decayed speed
            // becomes tiny.
            if (_autoMoveSpeed == Vector2.zero) return;
            // Mathf.Sign returns 1 for 0, so an axis with no speed still gets a direction of 1
            // while its speed stays zero. Example: a speed of (10, 0) at a 0.02 s step moves with
            // (0.4, 0), then decays to (9.5, 0).
            Vector2 direction = new Vector2(Mathf.Sign(_autoMoveSpeed.x), Mathf.Sign(_autoMoveSpeed.y));
            _selector.MoveToDirection(direction, _autoMoveSpeed * Time.fixedDeltaTime * 2f);
            _autoMoveSpeed *= 0.95f;
        }

        public void AddAutoMoveSpeed(Vector2 newAutoMoveSpeed)
        {
            // Pushes add up instead of replacing each other, so two calls with (5, 0) give (10,
            // 0).
            this._autoMoveSpeed += newAutoMoveSpeed;
        }

        public void ModifyMovement(float speedModifier) => this.movement = speedModifier;

        public void EnablePoison()
        {
            // Immune characters ignore this call. Setting the flag does not stop poison that is
            // already running.
            if (immuneToPoison) return;
            poison.Enable();
        }
            
        public void Reset()
        {
            this.DisablePoison();
            this.RemoveMovementModifier();
            DisableAutoMove();
        }
        public void DisablePoison() => poison.Disable();
        public void RemoveMovementModifier() => this.movement = 1f;
        private void DisableAutoMove()       => this._autoMoveSpeed = Vector2.zero;
        
        public  float Movement => this.movement;
    }
    
    
}
