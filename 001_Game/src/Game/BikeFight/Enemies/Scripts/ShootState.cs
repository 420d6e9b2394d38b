/*
 * Fires a burst at the player after a wind-up. Nothing happens until currentTime passes shootTime;
 * after that a shot is fired each time more than timeBetweenBullets has built up, until
 * shootBullets shots are out. Once a further timeAfterShoot has passed, the grandparent
 * VehicleNpcStateMachine is sent to wander. Each shot picks the Left or Right child spawn point
 * and animation by the player's side, spawns a pooled projectile and plays a gunshot. PerformEnter
 * resets every counter, so each visit fires a fresh burst.
 */
using UnityEngine;
using ElreZo.StateMachine;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine.Events;
using Game.Combat.Common;
using Services.Audio;
namespace Game.BikeFight.Enemies.Scripts
{
    public class ShootState : State, IConfigurable<GameCharacter>, IConfigurable<Rigidbody2D>, IConfigurable<SpriteRenderer>, IConfigurable<SpriteAnimator>
    {
        public const string SHOOT_RIGHT = "ShootRight";
        public const string SHOOT_LEFT = "ShootLeft";
        public float shootTime = 2;
        /// <summary>
        /// A float count compared against the shot counter, so with the default 1 the burst is a
        /// single shot.
        /// </summary>
        public float shootBullets = 1;
        public float timeBetweenBullets = 0.5f;
        /// <summary>
        /// The default of zero means wander is requested in the same frame as the final shot.
        /// </summary>
        public float timeAfterShoot;
        public int damage = 1;

        float currentTime;
        float timeBetweenBulletsCounter;
        float shootBulletsCounter;
        float afterShootCounter;
        private GameCharacter _character;
        private Rigidbody2D _rigid;
        private SpriteRenderer _spriteRenderer;
        private SpriteAnimator _spriteAnimator;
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
            Debug.Log("Inicializado" + this);
        }
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            currentTime = 0;
            shootBulletsCounter = 0;
            timeBetweenBulletsCounter = 0;
            afterShootCounter = 0;
        }
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            currentTime += Time.deltaTime;
            if (currentTime > shootTime)
            {
                // The between-shots timer only starts after the wind-up, so with the defaults the
                // first shot comes just after 2.5 s.
                timeBetweenBulletsCounter += Time.deltaTime;
                if (timeBetweenBulletsCounter > timeBetweenBullets && shootBulletsCounter < shootBullets)
                {
                    // Right is the default spawn point, and Left replaces it when the player is
                    // further left.
                    Transform shootPosition = transform.Find("Right");

                    float positionPlayerX = SelectorsManager.Player.gameObject.transform.position.x; ;
                    float positionBikerX = _rigid.transform.position.x;
                    int direction = 1;
                    // A player at exactly the rider's x counts as being on the right.
                    if (positionPlayerX < positionBikerX)
                    {
                        shootPosition =transform.Find("Left");
                        direction = -1;
                        _spriteAnimator.Play(SHOOT_LEFT, 0, -1, true);
                    }
                    else
                    {                        
                        _spriteAnimator.Play(SHOOT_RIGHT, 0, -1, true);
                    }
                        
                    // The direction of 1 or -1 matches the chosen spawn side, and the damage value
                    // is passed along with the shot.
                    Game.Combat.Selectors.Pools.Proyectile.Proyectiles.SpawnRandomAt(shootPosition.position, direction, damage);
                    AudioService.PlaySound("SFX_Gunshots_Pistol");
                    shootBulletsCounter++;
                    // Clearing the timer spaces the next shot a full timeBetweenBullets later.
                    timeBetweenBulletsCounter = 0;
                }
                // This is checked in the same frame as the last shot, so the post-shot timer
                // starts at once.
                if(shootBulletsCounter >= shootBullets)
                {
                    afterShootCounter += Time.deltaTime;
                    if(afterShootCounter > timeAfterShoot)
                    {
                        var shootRangeStateMachine = _parent as ShootRangeStateMachine;
                        // The parent must be a ShootRangeStateMachine whose ParentFSM is the
                        // vehicle machine.
                        var vehicleStateMachine = shootRangeStateMachine.ParentFSM as VehicleNpcStateMachine;  
                        Debug.Log(vehicleStateMachine);
                        vehicleStateMachine.GoToWanderState();
                        
                    }
                    
                }
                   
            }
        }
    }
}
