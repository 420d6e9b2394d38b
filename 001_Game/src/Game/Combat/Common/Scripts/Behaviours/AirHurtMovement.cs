/*
 * Drives a character knocked into the air by a hit. PerformStart resets the physics body and
 * launches it with the scaled force; after that the owner calls PerformStep each frame,
 * PerformFixedStep each physics step and PerformLateStep to choose the clip and hurt-box offset. A
 * landing is judged from the sprite's local height while falling: hard landings bounce and raise
 * onHitGround once per airborne stretch, and a slow landing ends the movement through
 * onGroundReachedWithoutSpeed. Scene-limit contacts are checked every step and sent to the hit
 * receiver as wall hits. Because this is a struct, it must be kept in one variable or field and
 * called in place, since a copy carries its own flags.
 */
using Game.Scripts.Components.ClipAnimators;
using UnityEngine;

namespace Game.Combat.Common.Scripts.Behaviours
{
    public struct AirHurtMovement
    {
        /// <summary>
        /// Scales the launch vector in PerformStart, so a force of (0.2, 0.5) becomes a speed
        /// change of (6, 15).
        /// </summary>
        private const int BASE_FORCE_MULTIPLIER = 30;

        private readonly Selector       _selector;
        private readonly IClipAnimator  _clipAnimator;
        private readonly PhysicBody     _physicBody;
        private readonly Transform        spriteTr;

        private readonly AirHurtMovement.Callbacks  _callbacks;
        private readonly Animations      _animations;

        public bool AlreadyHitGround            { get; private set; }
        public bool AlreadyHitHorizontalLimit   { get; private set; }
        /// <summary>
        /// Keeps onHitGround from firing again on each bounce. It is cleared only when the sprite
        /// is back above 0.1 while falling.
        /// </summary>
        private bool _alreadyNotified;

        private readonly Movement.Restriction _movementRestriction;
        /// <summary>
        /// Fraction of the downward speed that is returned as upward speed on a hard landing.
        /// </summary>
        private float _bounciness;

        /// <summary>
        /// The clips are fetched by name once here and reused by every later call.
        /// </summary>
        public AirHurtMovement(Selector selector, IClipAnimator clipAnimator, AirHurtMovement.Callbacks callbacks, Movement.Restriction movementRestriction, float bounciness = 0.4f)
        {
            _selector       = selector;
            _clipAnimator    = clipAnimator;
            _physicBody     = selector.PhysicBody;
            spriteTr         = selector.spriteTr;
            _callbacks       = callbacks;

            AlreadyHitGround            = false;
            AlreadyHitHorizontalLimit    = false;
            _alreadyNotified             = false;
            _animations = new Animations
                          {
                              clipMoving    = _clipAnimator.GetClipByName("HurtAirMoving"),
                              clipFalling   = _clipAnimator.GetClipByName("HurtAirFalling"),
                              clipInTheGround = _clipAnimator.GetClipByName("InTheGround"),
                              clipHurt         = _clipAnimator.GetClipByName("Hurt_Air")
                          };

            _movementRestriction = movementRestriction;

            this._bounciness = bounciness;
        }

        private Vector2 CurrentSpeed => _physicBody.CurrentSpeed;

        public void PerformStart(Vector2 force)
        {
            AlreadyHitGround        = false;
            AlreadyHitHorizontalLimit = false;

            _selector.PhysicBody.Reset();
            
            var finalForce = force * BASE_FORCE_MULTIPLIER;
            
            _selector.PhysicBody.AddSpeed(finalForce);
            // The hurt clip is played first. PlayAnimation then replaces it only if the new
            // vertical speed is above 8 or below 0.
            _clipAnimator.PlayAnimation(_animations.clipHurt);
        
            PlayAnimation();
        }

        public void PerformStep()
        {
            // Limits are checked before the vertical early return, so wall hits also register
            // while rising.
            CheckHorizontalLimitHit();
            // Landing logic does not apply while moving up or at the apex, where vertical speed is
            // zero.
            if(CurrentSpeed.y >= 0)
            {
                return;
            }
            
            // A sprite local height of 0.1 or less while falling counts as touching the ground.
            if(spriteTr.localPosition.y <= 0.1f)
            {
                _selector.HitReceiver.Disable();
                // When the feet report a cliff overlap, the rest of the landing logic is skipped
                // for this step, including friction and callbacks.
                if(_selector.Feet.ForcedCliffOverlapCheck())
                {
                    return;
                }
                // This is strong ground friction. With a 0.02 s frame it removes about 10% of
                // horizontal speed (4.95 × 0.02 ≈ 0.099).
                ApplyExtraFriction(4.95f);

                //Falling
                if(CurrentSpeed.y < - 4f)
                {
                    // AlreadyHitGround stays true through later bounces until the character is
                    // airborne again above 0.1.
                    if(!AlreadyHitGround)
                    {
                        if(!_alreadyNotified)
                        {
                            _callbacks.onHitGround?.Invoke();
                            _alreadyNotified = true;

                        }
                        AlreadyHitGround    = true;
                        
                    }                    
                    // Hard landing when falling faster than 4: for example, a vertical speed of
                    // −10 with bounciness 0.4 becomes +4.
                    _physicBody.UpdateVerticalForce(-CurrentSpeed.y * _bounciness);
                }
                else if(Mathf.Abs(CurrentSpeed.x) < 1f)
                {
                    // Falling slower than 4 with under 1 of horizontal speed ends the movement,
                    // and body, sprite and hurt box are reset before the owner is told. If
                    // horizontal speed is still 1 or more, only the friction above runs and the
                    // check repeats next step.
                    _physicBody.Reset();
                    _selector.ResetSpritePosition();
                    _selector.ResetHurtBoxPosition();
                    _selector.PhysicBody.Reset();

                    _callbacks.onGroundReachedWithoutSpeed?.Invoke();
                }
            }
            else
            {
                // Airborne and falling: hits are re-enabled and the landing flags cleared, so the
                // next touchdown notifies again.
                _selector.HitReceiver.Enable();

                _alreadyNotified = false;
                AlreadyHitGround                    = false;
                // Light air drag, about 2% of horizontal speed per 0.02 s frame.
                ApplyExtraFriction(0.99f);
            }
        }

        public void PerformFixedStep()
        {
            _physicBody.Update(_movementRestriction);
        }

        public void PerformLateStep()
        {
            PlayAnimation();
        }


        /// <summary>
        /// Draws lines toward the scene limits found at the current position, each 1 unit in from
        /// its side, the same margin CheckHorizontalLimitHit uses.
        /// </summary>
        public void DrawGizmos()
        {
            var pos              = _selector.Position;
            var screenBounds     = SceneLimits.Get(pos, pos);
            Gizmos.color         = Color.cyan;
            Gizmos.DrawLine(pos, new Vector3(screenBounds.left+ 1f, pos.y, 0));
            Gizmos.color         = Color.red;
            Gizmos.DrawLine(pos, new Vector3(screenBounds.right - 1f, pos.y, 0));
        }

        /// <summary>
        /// Queries the scene limits along a 10-unit probe in the direction of horizontal motion.
        /// Coming within 1 unit of an edge while moving toward it counts as a wall hit, and zero
        /// horizontal speed never does.
        /// </summary>
        private void CheckHorizontalLimitHit()
        {
            var pos                          = _selector.Position;
            var velocityX                    = CurrentSpeed.x;
            // Camera bounds are enforced for living characters and for the player even when dead.
            // Only a dead non-player can leave the camera view.
            var forceBoundariesInCamera      = !_selector.IsDead || _selector.IsPlayer;
            var screenBounds                 = SceneLimits.Get(pos, pos + new Vector3(10*Mathf.Sign(velocityX), 0), forceBoundariesInCamera);
            
            // When the limits collapse onto the position, the character is inside a collider. It
            // is pushed out and no wall hit is tested this step.
            if(IsOverlappingWithACollider(ref screenBounds, pos))
            {
                MoveOutsideOverlappingCollider();
                return;
            }
            
            //Hit limit
            if((velocityX < 0 && pos.x <= screenBounds.left+ 1f) ||
               (velocityX > 0 && pos.x >= screenBounds.right - 1f))
            {
                // Set before the hit, so the flag records the contact even when the receiver
                // rejects the hit. Only PerformStart clears it.
                AlreadyHitHorizontalLimit = true;

                _clipAnimator.PlayAnimation(_animations.clipHurt);

                // The wall hit pushes opposite to the facing direction. onHitHorizontalLimit fires
                // only when the receiver reports success.
                if(_selector.HitReceiver.Hit(new HitDescriptor(AttackRegistry.GenerateAttackId("Wall"), 1,-_selector.FacingDir, false, false,
                                                    _selector.spriteTr.position, _selector.Transform,
                                                    new Vector2(0.5f, 0f), HitDescriptor.Type.WALL)).success)
                {
                    _callbacks.onHitHorizontalLimit?.Invoke();
                }
            }
        }

        /// <summary>
        /// Both edges must lie within 0.01 of x. For example, x = 5.000 with left 4.995 and right
        /// 5.005 counts as overlapping.
        /// </summary>
        private static bool IsOverlappingWithACollider(ref Bounds screenBounds, Vector3 pos)
        {
            return Mathf.Abs(screenBounds.left - pos.x) < 0.01f && Mathf.Abs(screenBounds.right - pos.x) < 0.01f;
        }

        /// <summary>
        /// Looks up the limits 1 unit ahead in the facing direction without camera forcing, then
        /// places the character 0.1 inside the right edge when facing left and inside the left edge
        /// otherwise. Only x changes.
        /// </summary>
        private void MoveOutsideOverlappingCollider()
        {
            var origPos      = _selector.Position;
            var angleTarget = origPos + new Vector3(1 * _selector.FacingDir, 0);
            var screenBounds = SceneLimits.Get(origPos, angleTarget, false);
            if(_selector.FacingDir == Facing.LEFT)
            {
                origPos.x = screenBounds.right - 0.1f;
            }
            else
            {
                origPos.x = screenBounds.left + 0.1f;
            }

            _selector.Transform.position = origPos;
        }

        /// <summary>
        /// The new x speed is x − |x·level·dt|·sign(x), which equals x·(1 − level·dt) while
        /// level·dt is below 1. For example, x = −10 with level 0.99 and dt 0.02 gives −9.802.
        /// </summary>
        private void ApplyExtraFriction(float frictionLevel)
        {
            _physicBody.UpdateHorizontalForce(CurrentSpeed.x - Mathf.Abs(CurrentSpeed.x * (frictionLevel * Time.deltaTime)) * Mathf.Sign(CurrentSpeed.x));
        }

        public void PerformStop()
        {
            _selector.ResetHurtBoxPosition();
        }

        /// <summary>
        /// Rising faster than 8 shows the moving clip, with the hurt box reset and then raised 5.
        /// Falling shows the in-the-ground clip below sprite height 0.3 (offset 1), or the falling
        /// clip above it (offset 2). Vertical speeds from 0 to 8 leave the clip and hurt box as
        /// they are.
        /// </summary>
        private void PlayAnimation()
        {
            if(CurrentSpeed.y > 8 )
            {
                _selector.ResetHurtBoxPosition();
                _clipAnimator.PlayAnimation(_animations.clipMoving);
                _selector.MoveHurtBoxPosition(new Vector3(0,5));
            }
            else if(CurrentSpeed.y < 0)
            {
                if(spriteTr.localPosition.y < 0.3f)
                {
                    _selector.MoveHurtBoxPosition(new Vector3(0, 1));
                    _clipAnimator.PlayAnimation(_animations.clipInTheGround);
                }
                else
                {
                    _selector.MoveHurtBoxPosition(new Vector3(0, 2));
                    _clipAnimator.PlayAnimation(_animations.clipFalling);
                }
            }
        }

        private struct Animations
        {
            public IClip clipMoving;
            public IClip clipFalling;
            public IClip clipInTheGround;
            public IClip clipHurt;
        }
        
        /// <summary>
        /// The handlers that are invoked are null-checked, so they may be left unset.
        /// </summary>
        public struct Callbacks
        {
            public System.Action onHitHorizontalLimit;
            public System.Action onHitGround;
            public System.Action onGroundReachedWithoutSpeed;
            public System.Action onFallInCliff;
        }
    }
}
