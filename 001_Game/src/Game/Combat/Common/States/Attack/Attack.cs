/*
 * Melee attack state driven by its animation clip. Configure stores the selector, animator and hit
 * handler, resolves the clip and subscribes to the animator's trigger and finish events once. Each
 * entry resets physics and colliders, draws a new attack id and plays the clip; while the state
 * runs, Update tests the active hitboxes for overlaps and sends hit descriptors, FixedUpdate feeds
 * frame triggers and physics, and the clip's finish callback ends the attack and tells the hit
 * handler whether anything was hit.
 */
using System.Collections.Generic;
using Game.Audio;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Player.AnimationTriggers;
using Game.Combat.Player.Scripts.ComboSystem;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using Game.NonPlayableCharacters.Scripts.Combat;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Combat.Common.States.Attack
{
    public class Attack : State, Attack.IAttackState, ICombo, IConfigurable<INpcCombatBrain>
    {
        public bool isStrong;
        public bool isGore;
        public int damage = 1;
        public bool hitTheSameTeamCharacters = true;
        public Vector2 attackForce = new Vector2(0.5f, 0.3f);
        public float maxYAlignmentDifference = 1f;
        /// <summary>
        /// When set, entry turns the selector toward the brain's target, so
        /// Configure(INpcCombatBrain) must have run first.
        /// </summary>
        public bool _faceTargetOnStart;
        public float hitPauseTime;
        /// <summary>
        /// Reused overlap buffer; only the leading entries counted by
        /// HitBox.OverlappingHurtBoxesFor are read each check.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
        public string animationName;
        public AnimationTrigger[] animationTriggers;

        public AudioEventDescriptor onStartAttackSound;
        public AudioEventDescriptor onHitSound;
        public AudioEventDescriptor onHitWithDeadSound;

        public UnityEvent<Attack> onAttackHit;

        
        public Selector Selector { get; private set; }
        protected IClipAnimator _clipAnimator;
        protected IHitHandler _hitHandler;

        private IClip _animationClip;
        private bool _finished;
        private bool _hitSuccessfully;
        private string _attackId;
        private AttackTriggers _attackTriggers;
        /// <summary>
        /// Copy of isStrong taken in Configure and overwritten by UpdateStrongHitValue; hit
        /// descriptors use this copy, while the camera shake reads the isStrong field.
        /// </summary>
        private bool _isStrong;
        private bool _animationListenerAlreadyAdded;
        private INpcCombatBrain _brain;

        public IEnumerable<AnimationTrigger> AnimationTriggers => animationTriggers;

        public void Configure(Selector selector, IClipAnimator clipAnimator, IHitHandler hitHandler)
        {
            this.Selector = selector;
            _clipAnimator = clipAnimator;
            _hitHandler = hitHandler;
            _isStrong = isStrong;
            
            _animationClip = _clipAnimator.GetClipByName(animationName);
            
            // Configure can run more than once, for instance through several ConfigureHierarchy
            // calls; this flag keeps the trigger and finish listeners from being registered twice,
            // while the dependencies and clip above are refreshed on every call.
            if (_animationListenerAlreadyAdded) return;

            _clipAnimator.AddTriggerListener(OnAnimationTriggerHandler);
            // The finish listener fires for any clip on the shared animator; the name-and-Active
            // check limits it to this attack's own clip.
            _clipAnimator.AddOnFinishListener(finishedAnimationName =>
            {
                if (ShouldProcessAnimationCallback(finishedAnimationName))
                {
                    AfterAnimationCompleted();
                }
            });
            _animationListenerAlreadyAdded = true;
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            ResetProperties();

            _finished = false;
            _hitSuccessfully = false;
            
            // A new AttackTriggers is built on every entry, so no trigger object from a previous
            // run of the clip is reused.
            _attackTriggers = new AttackTriggers(this);

            // Every descriptor sent during this entry carries the same fresh id from
            // AttackRegistry.
            RegenerateAttackId();
            _clipAnimator.PlayAnimation(_animationClip, 0, -1f, true);
            
            onStartAttackSound.Play(Selector.gameObject);
            
            if (_faceTargetOnStart)
            {
                Selector.FaceTo(_brain.GetTarget().transform);
            }
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            
            // Once the finish callback has set _finished, the state stops processing triggers and
            // physics until the next entry.
            if (_finished) return;
            
            _attackTriggers.PerformUpdate();
            Selector.PhysicBody.Update(Movement.Restriction.KeepInsideClosestLimits);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (_finished) return;
            CheckHit();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            Selector.DisableAllColliders();
        }

        private void CheckHit()
        {
            var hitboxes = Selector.AllHitBoxes;
            // Snapshot of the flag before this frame's checks, used below to detect the first
            // successful hit of the entry.
            var hitPreviouslySuccessfully = _hitSuccessfully;

            for (var i = 0; i < hitboxes.Length; ++i)
            {
                var hitbox = hitboxes[i];
                if (!hitbox.gameObject.activeInHierarchy) continue;
                
                var collisionOptions = CollisionOptions.Default;
                // With hitTheSameTeamCharacters true the options carry Team.None instead of the
                // attacker's own team.
                collisionOptions.attackerTeam =
                    hitTheSameTeamCharacters ? Team.None : Selector.HitReceiver.team;
                collisionOptions.maxYDifference = maxYAlignmentDifference;
                
                var sizeHits = HitBox.OverlappingHurtBoxesFor(hitbox, Selector, _hits, collisionOptions);
                
                for (var hitsIndex = sizeHits - 1; hitsIndex >= 0; hitsIndex--)
                {
                    // The hurt box's HitReceiver is taken from the collider's GameObject; each
                    // overlap gets its own descriptor built from its hit point.
                    var hitHittableBox = _hits[hitsIndex].collider.GetComponent<HitReceiver>();
                    var hitDescriptor = new HitDescriptor(
                        _attackId, 
                        damage, 
                        Selector.FacingDir, 
                        _isStrong, 
                        isGore,
                        _hits[hitsIndex].point, 
                        Selector.Transform, 
                        attackForce, 
                        HitDescriptor.Type.MELEE,
                        Selector)
                    {
                        hitPauseTime = hitPauseTime
                    };
                    
                    var result = hitHittableBox.Hit(hitDescriptor);

                    if (result.success)
                    {
                        if (result.deathAfterHit)
                        {
                            onHitWithDeadSound.Play(Selector.gameObject);
                        }
                        else
                        {
                            onHitSound.Play(Selector.gameObject);
                        }
                        
                        // Stays true for the rest of the entry, so AfterAnimationCompleted reports
                        // a hit even if later frames miss.
                        _hitSuccessfully = true;
                        onAttackHit?.Invoke(this);
                        
                        if (isStrong)
                        {
                            // Shake strength grows with horizontal force: the default attackForce
                            // of (0.5, 0.3) gives 1.5.
                            Feedback.ShakeCamera(1f + attackForce.x, 10f, 0.1f, 0.5f);
                        }
                    }
                }
            }
            
            // Pauses only on the frame where the entry goes from no hit to a hit: if frame 3 lands
            // the first hit and frame 4 lands another, only frame 3 pauses.
            if (!hitPreviouslySuccessfully && _hitSuccessfully && hitPauseTime > 0f)
            {
                Selector.PerformPause(hitPauseTime);
            }
        }

        protected virtual void AfterAnimationCompleted()
        {
            // _finished is cleared only by the next PerformEnter.
            _finished = true;

            if (_hitSuccessfully)
            {
                _hitHandler.OnAttackWithHit();
            }
            else
            {
                _hitHandler.OnAttackWithoutHit();
            }
            
            ResetProperties();
        }

        private bool ShouldProcessAnimationCallback(string clipName)
        {
            // Active excludes callbacks fired while another state owns the shared animator.
            return Active && clipName == _animationClip.Name;
        }

        private void OnAnimationTriggerHandler(ref TriggerCallback trigger)
        {
            if (!Active || !ShouldProcessAnimationCallback(trigger.animationName)) return;
            _attackTriggers.ProcessTriggerEvent(trigger.frameIndex, ref trigger);
        }

        private void ResetProperties()
        {
            Selector.PhysicBody.Reset();
            Selector.DisableAllColliders();
        }

        private static void PlaySound(string soundId)
        {
            if (soundId == string.Empty) return;
            AudioService.PlaySound(soundId);
        }

        public void RegenerateAttackId()
        {
            _attackId = AttackRegistry.GenerateAttackId(name);
        }

        /// <summary>
        /// Lasts until the next Configure, which copies isStrong back; PerformEnter leaves it
        /// alone.
        /// </summary>
        public void UpdateStrongHitValue(bool value)
        {
            _isStrong = value;
        }

        public void UpdatePauseOnHit(float value)
        {
            
        }

        /// <summary>
        /// Editor aid: while active, outlines each enabled hitbox at its bounds centre using the
        /// collider's size.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (!Active) return;

            Gizmos.color = Color.red;
            foreach (var boxCollider2D in Selector.AllHitBoxes)
            {
                if (!boxCollider2D.gameObject.activeInHierarchy) continue;
                var size = boxCollider2D.size;
                Gizmos.DrawWireCube(boxCollider2D.bounds.center, size);
            }
        }

        /// <summary>
        /// Contract for the three-dependency Configure; it is not an IConfigurable, so
        /// ConfigureHierarchy's type tests never reach it.
        /// </summary>
        public interface IAttackState
        {
            void Configure(Selector selector, IClipAnimator clipAnimator, IHitHandler hitHandler);
        }
    }
}
