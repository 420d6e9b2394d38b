/*
 * Drifts the rider around for a random time between wanderMinTime and wanderMaxTime, picking a new
 * direction every wanderSectionTime seconds. After that it chooses the next attack from the parent
 * VehicleNpcStateMachine's shoot and melee flags. While the sprite is visible each direction is a
 * random one-step vector; while it is not visible the rider heads toward the player. Speed always
 * comes from the parent's vehicleSpeed.
 */
using UnityEngine;
using ElreZo.StateMachine;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine.Events;
using Game.Combat.Common;
namespace Game.BikeFight.Enemies.Scripts
{
    public class WanderState : State, IConfigurable<GameCharacter>, IConfigurable<Rigidbody2D>, IConfigurable<SpriteRenderer>, IConfigurable<SpriteAnimator>
    {
        public const string IDLE = "Idle";
        public float wanderMinTime = 4;
        public float wanderMaxTime = 6;
        public float wanderSectionTime = 2;
        private GameCharacter _character;
        private Rigidbody2D _rigid;
        private SpriteRenderer _spriteRenderer;
        private SpriteAnimator _spriteAnimator;

        float wanderTimer;
        Vector2 movementVelocity;
        float stateTimer;
        float maxTime;
        public void Configure(GameCharacter dependency)
        {
            _character = dependency;
        }
        public void Configure(Rigidbody2D dependency)
        {
            _rigid = dependency;
        }
        public void Configure(SpriteRenderer dependency)
        {
            _spriteRenderer = dependency;
        }
        public void Configure(SpriteAnimator dependency)
        {
            _spriteAnimator = dependency;
        }
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

        }
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            stateTimer = 0;
            wanderTimer = 0;
            // The float overload can return either bound, so with the defaults the wander lasts
            // between 4 and 6 seconds.
            maxTime = Random.Range(wanderMinTime, wanderMaxTime);
            _spriteAnimator.Play(IDLE);
            // A direction is chosen at entry so the first section does not start from a stale
            // velocity.
            ChangeWanderMovement();
        }
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            wanderTimer += Time.deltaTime;
            stateTimer += Time.deltaTime;

            // With the default 2 s sections, a 5 s wander changes direction at entry, at about 2 s
            // and at about 4 s.
            if (wanderTimer > wanderSectionTime)
            {                
                ChangeWanderMovement();
                wanderTimer = 0;
            }

            

            _rigid.velocity = movementVelocity;

            // If both flags are false nothing is requested and the rider keeps wandering, with
            // this check repeating every frame.
            if(stateTimer > maxTime)
            {
                VehicleNpcStateMachine vehicleStateMachine = _parent as VehicleNpcStateMachine;
                if (vehicleStateMachine.shoot && vehicleStateMachine.melee)
                {
                    // Random.value lies between 0 and 1, so values above 0.5 shoot and the rest
                    // charge, roughly an even split.
                    if (Random.value > 0.5f)
                        vehicleStateMachine.GoToShootState();
                    else
                        vehicleStateMachine.GoToChargeState();
                }
                else if (vehicleStateMachine.shoot && !vehicleStateMachine.melee)
                {
                    vehicleStateMachine.GoToShootState();
                }
                else if (!vehicleStateMachine.shoot && vehicleStateMachine.melee)
                {
                    vehicleStateMachine.GoToChargeState();
                }
            }


        }
        void ChangeWanderMovement()
        {
            Vector2 wanderDirection = Vector2.zero;
            // isVisible is true while any camera renders the sprite.
            if (!_spriteRenderer.isVisible)
            {
                // The vector to the player loses its z difference when stored in the Vector2.
                wanderDirection = SelectorsManager.PlayerCharacter.gameObject.transform.position - transform.position;
            }
            else
            {
                // The integer overload excludes its upper bound, so each axis is -1, 0 or 1. If
                // both come out zero, the vector normalizes to zero and the rider stands still for
                // that section.
                float randomX = Random.Range(-1, 2);
                float randomY = Random.Range(-1, 2);
                wanderDirection = new Vector2(randomX, randomY);
                                

            }

            var characterStateMachine = _parent as VehicleNpcStateMachine;                        
            // Normalizing makes diagonal speed equal to straight speed: (1, 1) becomes about
            // (0.707, 0.707), and times a vehicleSpeed of 3 that is about (2.12, 2.12).
            movementVelocity = new Vector2(wanderDirection.normalized.x, wanderDirection.normalized.y) * characterStateMachine.vehicleSpeed;
        }
    }
}
