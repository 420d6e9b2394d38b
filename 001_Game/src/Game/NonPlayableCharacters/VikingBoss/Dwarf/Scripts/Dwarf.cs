/*
 * Projectile dwarf thrown by the boss, driven by a small inline state machine built in Init. Spawn
 * detaches it and starts Thrown. From there it either hits the player and flies back to the
 * shooter, or reaches a scene limit and goes through HitWall, Falling, HitGround and Crying. The
 * IDwarfShooter is told when the dwarf reaches its recover point and when it starts crying, and
 * Update ticks the state machine, so Init must run first.
 */
using System;
using Game.Combat;
using Game.Combat.Common;
using Game.Common;
using Game.NonPlayableCharacters.VikingBoss.Scripts.States;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.VikingBoss.Dwarf.Scripts
{
    public class Dwarf : MonoBehaviour
    {
        private Transform _tr;
        private SpriteAnimator _spriteAnimator;
        private InlineFsm _fsm;
        /// <summary>
        /// Resting local height of the sprite child; Falling moves that child vertically, so Spawn
        /// restores it.
        /// </summary>
        private float _initialYLocalPosition;

        public void Init(IDwarfShooter shooter)
        {
            _tr = transform;
            _spriteAnimator = GetComponentInChildren<SpriteAnimator>();
            _initialYLocalPosition = _spriteAnimator.transform.localPosition.y;
            _fsm = new InlineFsm();
            _fsm.AddState(new Thrown(_tr, _spriteAnimator));
            _fsm.AddState(new HitWall(_tr, _spriteAnimator));
            _fsm.AddState(new Falling(_tr, _spriteAnimator));
            _fsm.AddState(new HitGround(_tr, _spriteAnimator));
            _fsm.AddState(new Crying(_tr, _spriteAnimator, shooter));
            _fsm.AddState(new ReturnToGiant(_tr, _spriteAnimator, shooter));
        }

        /// <summary>
        /// Unparenting first keeps later world-space movement independent of whatever held the
        /// dwarf before.
        /// </summary>
        public void Spawn(int direction, Vector3 startingPoint)
        {
            _tr.SetParent(null);
            _tr.ToDirection(direction);
            _tr.position = startingPoint;
            // Puts the sprite back at its resting height in case an earlier Falling left it
            // displaced.
            _spriteAnimator.transform.localPosition = new Vector3(0f, _initialYLocalPosition);
            _fsm.SetCurrentState(Thrown.NAME, true);
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            _fsm.Update();
        }

        /// <summary>
        /// Flies forward horizontally until it either hits the player or reaches a scene limit.
        /// </summary>
        private class Thrown : InlineFsm.State
        {
            public const string NAME = "THROWN";
            /// <summary>
            /// Used both as the hit pause of the throw hit and as the delay before ReturnToGiant
            /// starts moving.
            /// </summary>
            public const float HIT_PAUSE_TIME = 1f;

            private readonly Transform _tr;
            private HitReceiver _playerReceiver;

            public Thrown(Transform tr, SpriteAnimator spriteAnimator)
            {
                Name = NAME;
                _tr = tr;
                BoxCollider2D hitBox = tr.Find("HitBox").GetComponent<BoxCollider2D>();
                OnEnter = fsm =>
                {
                    _playerReceiver = SelectorsManager.Player.CombatFSM._selector.HitReceiver;
                    spriteAnimator.Play("Throwing");
                };
                OnUpdate = fsm =>
                {
                    int facingDir = Facing.GetDirOf(tr);
                    Vector3 position = tr.position;
                    Vector3 newPosition = position;
                    // The target lies 100 units ahead in the facing direction and each step is
                    // capped at 80 units per second, so the dwarf moves at constant speed, about
                    // 1.33 units per frame at 60 fps.
                    newPosition = Vector3.MoveTowards(newPosition, newPosition + new Vector3(100 * facingDir, 0),
                        Time.deltaTime *
                        80f);
                    // A hit needs overlapping boxes, vertical alignment within 1 and an accepted
                    // hit; CreateHit only runs when the first two checks pass, and if any check
                    // fails the dwarf keeps flying.
                    if (hitBox.IsOverlappingWith(_playerReceiver.BoxCollider2D) &&
                        _playerReceiver.Selector.Transform.AreYAligned(tr, 1f) && CreateHit(_playerReceiver).success)
                    {
                        AudioService.PlaySound("SFX_Vikings_Boss_Throw_HitCharacter");
                        fsm.SetCurrentState(ReturnToGiant.NAME);
                    }
                    else
                    {
                        // The limits are sampled 5 units ahead, and the current position rather
                        // than newPosition is tested against them, so the step that crosses a
                        // limit is still applied and HitWall follows on the next frame.
                        Game.Combat.Common.Bounds bounds = SceneLimits.Get(position + new Vector3(5 * Facing.GetDirOf(tr), 0));
                        if (position.x > bounds.left && position.x < bounds.right)
                        {
                            tr.position = newPosition;
                        }
                        else
                        {
                            fsm.SetCurrentState(HitWall.NAME);
                        }
                    }
                };
            }

            /// <summary>
            /// Each throw hit gets a fresh attack id from AttackRegistry, and its hit pause equals
            /// HIT_PAUSE_TIME.
            /// </summary>
            private HitResult CreateHit(HitReceiver hitReceiver)
            {
                HitDescriptor hitDescriptor = new HitDescriptor(AttackRegistry.GenerateAttackId("DWARF_THROWN"), 3,
                    Facing.GetDirOf(_tr), true, false, _tr, new Vector2(0.3f, 0.3f),
                    HitDescriptor.Type.MELEE) {hitPauseTime = HIT_PAUSE_TIME};
                return hitReceiver.Hit(hitDescriptor);
            }
        }

        /// <summary>
        /// Turns the dwarf around and, after the hit pause, flies it back to the shooter's recover
        /// point.
        /// </summary>
        private class ReturnToGiant : InlineFsm.State
        {
            public const string NAME = "RETURN_TO_GIANT";

            public ReturnToGiant(Transform tr, SpriteAnimator spriteAnimator, IDwarfShooter shooter)
            {
                Name = NAME;
                OnEnter = fsm =>
                {
                    spriteAnimator.Play("Throwing");
                    tr.ToDirection(-Facing.GetDirOf(tr));
                };
                OnUpdate = fsm =>
                {
                    if (TimeSinceStarted < Thrown.HIT_PAUSE_TIME)
                    {
                        return;
                    }
                    Vector3 position = tr.position;
                    // RecoverPoint is read every frame, so the dwarf follows a shooter that moves.
                    Vector3 recoverPosition = shooter.RecoverPoint;
                    Vector3 newPosition = position;
                    newPosition =
                        Vector3.MoveTowards(newPosition, recoverPosition, Time.deltaTime * 80f);
                    tr.position = newPosition;
                    // Only x is compared; within 0.1 the shooter is notified on every update for
                    // as long as the dwarf stays in this state.
                    if (Math.Abs(recoverPosition.x - newPosition.x) < 0.1f)
                    {
                        shooter.OnRecoverPointReached();
                    }
                };
            }
        }

        /// <summary>
        /// Impact reaction: plays the impact sound, shows Hurt with a white flash, and moves to
        /// Falling after 0.7 seconds.
        /// </summary>
        private class HitWall : InlineFsm.State
        {
            public const string NAME = "HIT_WALL";

            public HitWall(Transform tr, SpriteAnimator spriteAnimator)
            {
                Name = NAME;
                Renderer spriteRenderer = spriteAnimator.GetComponent<Renderer>();
                FlashHandler flashHandler = new FlashHandler(spriteRenderer, Color.white);
                OnEnter = fsm =>
                {
                    AudioService.PlaySound("SFX_Vikings_Boss_Throw_Impact");
                    spriteAnimator.Play("Hurt");
                    // The flash is requested for 1 second, but OnUpdate stops it after 0.25
                    // seconds, and OnExit stops it again in case the state is left early.
                    flashHandler.ManualFlash(1f, Color.white);
                };
                OnUpdate = fsm =>
                {
                    if (TimeSinceStarted > 0.25f)
                    {
                        flashHandler.Stop();
                    }
                    if (TimeSinceStarted < 0.7f)
                    {
                        return;
                    }
                    fsm.SetCurrentState(Falling.NAME);
                };
                OnExit = fsm =>
                {
                    flashHandler.Stop();
                };
            }
        }
        
        /// <summary>
        /// Bounce-back after the wall: the root slides horizontally while only the sprite child
        /// moves vertically, drawing an arc over a fixed ground line.
        /// </summary>
        private class Falling : InlineFsm.State
        {
            public const string NAME = "FALLING";

            private Vector2 _currentSpeed;

            public Falling(Transform _tr, SpriteAnimator _spriteAnimator)
            {
                Name = NAME;
                SpriteAnimator spriteAnimator = _spriteAnimator;
                Transform spriteTr = spriteAnimator.transform;
                Transform tr = _tr;
                OnEnter = fsm =>
                {
                    AudioService.PlaySound("SFX_Vikings_Boss_Throw_FallAndCry");
                    spriteAnimator.Play("Falling");
                    int facingDir = Facing.GetDirOf(tr);
                    // Horizontal speed 10 opposite the facing, that is away from the wall, and
                    // vertical speed 5 upward.
                    _currentSpeed = new Vector2(10 * -facingDir, 5f);
                };
                OnUpdate = fsm =>
                {
                    Vector3 position = tr.position;
                    Vector3 spritePosition = spriteTr.localPosition;
                    position.x += _currentSpeed.x * Time.deltaTime;
                    spritePosition.y += _currentSpeed.y * Time.deltaTime;
                    tr.position = position;
                    spriteTr.localPosition = spritePosition;
                    // Gravity is 40 units per second squared with fall speed capped at 60; x speed
                    // shrinks by 0.99 times deltaTime each frame, about 1.65% per frame at 60 fps.
                    float acceleration = 40f * Time.deltaTime;
                    _currentSpeed.y = Mathf.Max(-60f, _currentSpeed.y - acceleration);
                    _currentSpeed.x *= 1f - 0.99f * Time.deltaTime;
                    // Landing is when the sprite's local y reaches 0; starting from local y 0,
                    // speed 5 upward with gravity 40 brings it back down after about 0.25 seconds.
                    if (spritePosition.y > 0f)
                    {
                        return;
                    }
                    fsm.SetCurrentState(HitGround.NAME);
                };
            }
        }
        
        /// <summary>
        /// Holds the HitGround animation for 0.25 seconds, then switches to Crying.
        /// </summary>
        private class HitGround : InlineFsm.State
        {
            public const string NAME = "HIT_GROUND";

            public HitGround(Transform tr, SpriteAnimator spriteAnimator)
            {
                Name = NAME;
                OnEnter = fsm =>
                {
                    spriteAnimator.Play("HitGround");
                };
                
                OnUpdate = fsm =>
                {
                    if (TimeSinceStarted < 0.25f)
                    {
                        return;
                    }

                    fsm.SetCurrentState(Crying.NAME);
                };
            }
        }
        
        /// <summary>
        /// Final state: calls tr.To with the centre of the screen bounds, plays Crying and notifies
        /// the shooter; it has no OnUpdate, so the dwarf never leaves it on its own.
        /// </summary>
        private class Crying : InlineFsm.State
        {
            public const string NAME = "CRYING";

            public Crying(Transform tr, SpriteAnimator spriteAnimator, IDwarfShooter shooter)
            {
                Name = NAME;
                OnEnter = fsm =>
                {
                    tr.To(ScreenBounds.Get(true).center);
                    spriteAnimator.Play("Crying");
                    shooter.OnStartCrying();
                };
            }
        }
    }
}
