/*
 * Drives an enemy body toward a point beside the player, level with the player's y, on the side
 * that faces the camera centre. It stops at the point where the enemy is lined up vertically with
 * the player. Each update rebuilds the target from the live player and camera transforms, which
 * are captured in PerformEnter, so Enter must run before Update. The body's Rigidbody2D velocity
 * is set directly, and an aim animation is played toward the player. Once the vertical gap is
 * under 0.1, it asks the parent ShootRangeStateMachine to switch to its shoot state.
 */
using ElreZo.StateMachine;
using Game.Characters;
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.BikeFight.Enemies.Scripts
{
    public class AimState : State,
    IConfigurable<GameCharacter>,
    IConfigurable<Rigidbody2D>,
    IConfigurable<SpriteRenderer>,
    IConfigurable<SpriteAnimator>
    {
        public const string AIM_RIGHT = "AimRight";
        public const string AIM_LEFT = "AimLeft";
        GameCharacter _character;
        Rigidbody2D _rigid;
        SpriteRenderer _spriteRenderer;
        SpriteAnimator _spriteAnimator;


        /// <summary>
        /// Camera transform used as the screen centre; it stays null until PerformEnter runs.
        /// </summary>
        Transform centerPosition;
        Transform playerPosition;

        Vector2 move;
        Vector2 movementVelocity;


        public float aimSpeed = 3f;
        public float aimDistance = 6f;
        float minX, maxX;


        float vertExtent, horzExtent;
        float currentTimer = 0;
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

            centerPosition = SelectorsManager.MainCamera.gameObject.transform;
            playerPosition = SelectorsManager.Player.gameObject.transform;
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Two candidate x positions, aimDistance on each side of the player; with the player
            // at x 10 and aimDistance 6 they are 4 and 16.
            minX = playerPosition.position.x - aimDistance;
            maxX = playerPosition.position.x + aimDistance;

            // Picks the candidate nearer the screen centre: with the camera at x 0 and the player
            // at x -3, the target x is 3, to the player's right.
            if (playerPosition.position.x < centerPosition.position.x)
            {
                move = new Vector3(maxX, playerPosition.position.y, playerPosition.position.z) -
                _rigid.transform.position;

            }

            else if (playerPosition.position.x >= centerPosition.position.x)
            {
                move = new Vector3(minX, playerPosition.position.y, playerPosition.position.z) -
                _rigid.transform.position;
            }

            // Facing follows where the player is relative to the body, not the direction of
            // travel; equal x plays AIM_LEFT.
            if (playerPosition.position.x > _rigid.transform.position.x)
            {
                _spriteAnimator.Play(AIM_RIGHT);
            }

            else
            {
                _spriteAnimator.Play(AIM_LEFT);
            }


            // Normalising keeps the speed at aimSpeed however far the target is; a zero move
            // vector gives zero velocity, so the body stops on the spot.
            movementVelocity = new Vector2(move.normalized.x, move.normalized.y) * aimSpeed;

            currentTimer += Time.deltaTime;

            _rigid.velocity = movementVelocity;

            // Only y is tested, so shooting can begin before the body reaches the target x; the
            // parent must be a ShootRangeStateMachine or the cast yields null.
            if (Mathf.Abs(playerPosition.position.y - _rigid.transform.position.y) < 0.1f)
            {
                (_parent as ShootRangeStateMachine).GoToShootState();
            }
        }
    }
}
