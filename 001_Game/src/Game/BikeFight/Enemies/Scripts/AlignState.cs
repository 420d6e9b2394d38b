/*
 * Steers the rider toward a point alignDistance above or below the player at alignSpeed while the
 * idle animation plays. Once the rider is within 2 units of the player, or more than 3 seconds
 * have passed, it asks the parent MeleeStateMachine to switch to its charge state. The Configure
 * calls must run before entry, because PerformEnter uses the animator and PerformUpdate uses the
 * rigidbody.
 */
using UnityEngine;
using ElreZo.StateMachine;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine.Events;
using Game.Combat.Common;
namespace Game.BikeFight.Enemies.Scripts
{
    public class AlignState : State, IConfigurable<GameCharacter>, IConfigurable<Rigidbody2D>, IConfigurable<SpriteRenderer>, IConfigurable<SpriteAnimator>
    {
        public const string ALIGN = "Idle";
        public float alignSpeed = 3;
        public float alignDistance = 3;

        private GameCharacter _character;
        private Rigidbody2D _rigid;
        private SpriteRenderer _spriteRenderer;
        private SpriteAnimator _spriteAnimator;
        private Transform centerPosition;
        private Transform playerPosition;
        private Vector2 move;
        private Vector2 movementVelocity;
        /// <summary>
        /// Seconds since entry, reset in PerformEnter; it drives the 3-second exit.
        /// </summary>
        private float currentTime;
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
            // Camera and player transforms are looked up again on every entry, and the camera's
            // position stands for the screen centre.
            centerPosition = SelectorsManager.MainCamera.gameObject.transform;
            playerPosition = SelectorsManager.Player.gameObject.transform;
            currentTime = 0;
            _spriteAnimator.Play(ALIGN);
        }
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            currentTime += Time.deltaTime;
            // The camera's y splits the screen: a player below centre is approached from above,
            // otherwise from below, so the rider stays toward the middle of the view.
            if (playerPosition.position.y < centerPosition.position.y)
                move = new Vector3(playerPosition.position.x, playerPosition.position.y + alignDistance, playerPosition.position.z) - _rigid.transform.position;
            else if (playerPosition.position.y >= centerPosition.position.y)
                move = new Vector3(playerPosition.position.x, playerPosition.position.y - alignDistance, playerPosition.position.z) - _rigid.transform.position;

            // Normalizing keeps the speed constant at any distance: a move of (6, 8) becomes (0.6,
            // 0.8), and times the default alignSpeed 3 that gives a velocity of (1.8, 2.4). A
            // near-zero move normalizes to zero in Unity, so the rider stops at the target.
            movementVelocity = new Vector2(move.normalized.x, move.normalized.y) * alignSpeed;
            _rigid.velocity = movementVelocity;

            // Distance is measured to the player, not to the offset target, so with alignDistance
            // 3 a rider settled on its target stays about 3 units away and leaves only when the
            // timer passes 3 seconds.
            if (Vector2.Distance(playerPosition.position, _rigid.transform.position) < 2f || currentTime > 3)
            {
                // The parent must be the MeleeStateMachine that owns the ChargeState sibling.
                MeleeStateMachine meleeSM = _parent as MeleeStateMachine;
                Debug.Log("MELEE");
                meleeSM.GoToChargeState();
            }
        }
    }
}
