/*
 * Grounded boss state in which the boss can take damage. On enter it resets the physics body, sets
 * its friction ratio to 1, plays "TakeOutArmAttempt" and zeroes the timer. Each update advances
 * the red flash, and from 5 seconds on it reports OnArmExtracted to the director. Hits come in
 * through OnHit and are processed as follows. Each attack id is handled once. While inactive, a
 * hit only plays a no-damage sound. While active, a hit knocks the boss sideways, plays the damage
 * clip, flashes and spawns a hit effect, then reports the damage. When either damage clip
 * finishes, the attempt clip starts again, and grabs are always refused.
 */
using Entities.Services.Time;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Grabbing;
using static Game.Combat.Selectors.Pools.Effects;
using Game.Common.Helpers;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.HitGroundStates
{
    public class Vulnerable : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<IHitGroundDirector>,
        IReceivedHitHandler
    {
        /// <summary>
        /// Nothing in this class clears the registry, so an id stays ignored for the life of the
        /// state object.
        /// </summary>
        private readonly AttackRegistry _attackRegistry = new();

        private Selector _selector;
        private IHitGroundDirector _hitGroundDirector;
        private IClipAnimator _clipAnimator;

        private IClip _attemptClip;
        private IClip _damageFrontClip;
        private IClip _damageBackClip;
        
        private FlashHandler _flashHandler;

        private const string FRONT_DAMAGE_CLIP_NAME = "DamageFront";
        private const string BACK_DAMAGE_CLIP_NAME = "DamageBack";

        /// <summary>
        /// In seconds, compared with the summed TimeService delta.
        /// </summary>
        private const int TIME_TO_EXIT = 5;
        
        private float _timeSinceStart;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            // Flashes the sprite's renderer in red.
            _flashHandler = new FlashHandler(_selector.spriteTr.GetComponent<Renderer>(), Color.red, null);
        }

        public void Configure(IHitGroundDirector dependency)
        {
            this._hitGroundDirector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            this._clipAnimator = dependency;

            _attemptClip = _clipAnimator.GetClipByName("TakeOutArmAttempt");
            _damageBackClip = _clipAnimator.GetClipByName(BACK_DAMAGE_CLIP_NAME);
            _damageFrontClip = _clipAnimator.GetClipByName(FRONT_DAMAGE_CLIP_NAME);

            // Hears every clip the animator finishes; OnAnimationFinished filters by name.
            _clipAnimator.AddOnFinishListener(OnAnimationFinished);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            _selector.PhysicBody.Reset();
            _selector.PhysicBody.OverrideFrictionRatio(1);
            
            _clipAnimator.PlayAnimation(_attemptClip);

            _timeSinceStart = 0;
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _flashHandler.Update(TimeService.DeltaTime);

            _timeSinceStart += TimeService.DeltaTime;

            // Fires on every update once the time is reached, until the director changes state.
            if (_timeSinceStart >= TIME_TO_EXIT)
            {
                _hitGroundDirector.OnArmExtracted();
            }
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();

            // Physics advances in the fixed step and is kept inside the closest movement limits.
            _selector.PhysicBody.Update(Movement.Restriction.KeepInsideClosestLimits);
        }

        public HitResult OnHit(HitDescriptor hit)
        {
            if(_attackRegistry.AttackIsInRegistry(hit.id))
            {
                // A repeated attack id counts as no hit at all.
                return HitResult.False;
            }

            // The id is recorded before the Active check, so an attack that lands while inactive
            // is used up and is not counted later.
            _attackRegistry.RegisterAttack(hit.id);

            if(!Active)
            {
                AudioService.PlaySound("SFX_Punch_Russian_NoDamage");
                return HitResult.Hit;
            }

            // The fractional part is dropped: 3.7 gives 3, and a strong hit raises that to 5.
            int knockbackIntensity = (int) hit.pixelsDisplacement.x;

            if (hit.isStrong)
            {
                knockbackIntensity = knockbackIntensity + 2;
            }

            float displacement = PixelSize.InUnityUnits(knockbackIntensity, 10);
            // The push is along x only; Mathf.Sign returns 1 for a direction of 0, so a zero
            // direction pushes right.
            Vector3 endPosition = _selector.Transform.position + new Vector3(displacement * Mathf.Sign(hit.direction), 0);

            _selector.Translate(endPosition);

            AudioService.PlaySound("SFX_Punch");

            // Only the front damage clip is started here; when it finishes, OnAnimationFinished
            // goes back to the attempt clip.
            this._clipAnimator.PlayAnimation(_damageFrontClip);

            _flashHandler.Flash(0.1f);
            
            Vector2 hitPos = hit.hitPosition;

            // The effect spot is picked at random within one unit on each axis of the hit point.
            Vector2 whiteFlashOffset = new Vector2(
                Random.Range(hitPos.x - 1, hitPos.x + 1),
                Random.Range(hitPos.y - 1, hitPos.y + 1)
            );
            
            Hits.SpawnRandomAt(whiteFlashOffset, _selector.Position.y, _selector.FacingDir);

            // Damage is reported last, after the knockback and effects.
            this._hitGroundDirector.OnDamageReceived(hit.damage);
            return HitResult.Hit;
        }

        public bool OnGrab(IGrabber grabber)
        {
            // Grabs are always refused in this state.
            return false;
        }

        public void OnGrabThrow(HitDescriptor hitDescriptor)
        {
        }

        public void OnRelease()
        {   
        }

        private void OnAnimationFinished(string animationFinished)
        {
            // Only the two damage clips lead back to the attempt clip; every other finished clip
            // is ignored.
            if (animationFinished != FRONT_DAMAGE_CLIP_NAME && animationFinished != BACK_DAMAGE_CLIP_NAME)
            {
                return;
            }

            this._clipAnimator.PlayAnimation(_attemptClip);
        }
    }
}
