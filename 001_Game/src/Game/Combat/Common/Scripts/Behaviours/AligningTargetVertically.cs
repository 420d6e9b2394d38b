/*
 * Walks the selector to a spot on the target's horizontal line, a fixed distance to one side of
 * it. Start picks the spot and starts the walk clip. Update is then called each frame: it re-picks
 * the spot every half second as the target moves, steps toward it inside the closest limits, and
 * returns true once within 0.5 units.
 */
using Game.Scripts.Components.ClipAnimators;
using UnityEngine;

namespace Game.Combat.Common.Scripts.Behaviours
{
    public struct AligningTargetVertically
    {
        public Vector3          destinationPos { get; private set; }

        private readonly Selector                    _selector;
        private readonly IClipAnimator               _clipAnimator;
        private readonly Transform                   _target;
        private readonly IClip                       _walkClip;
        private readonly int                         _distanceToApproach;
        private          float                       _movementSpeed;
        private          float                       _timeSinceLastDestinationPosSet;
        /// <summary>
        /// Passed straight to PlayAnimation; the default of −1 is left for the animator to
        /// interpret.
        /// </summary>
        private readonly int                         _animationFps;


        public AligningTargetVertically(Selector selector, IClipAnimator clipAnimator, Transform target,
                                        int distanceToApproach = 16, float movementSpeed = 3f,
                                        int animationFps = -1)
        {
            _selector                       = selector;
            _target                         = target;
            _clipAnimator                   = clipAnimator;
            _walkClip                       = clipAnimator.GetClipByName("Walk");
            _timeSinceLastDestinationPosSet = 0f;
            destinationPos                  = Vector3.zero;
            _distanceToApproach             = distanceToApproach;
            _movementSpeed                  = movementSpeed;
            _animationFps                   = animationFps;
        }

        public void Start()
        {
            CalculateDestinationPos();
            _clipAnimator.PlayAnimation(_walkClip, 0, _animationFps); 
        }

        /// <summary>
        /// Returns true if the move is finished
        /// </summary>
        public bool Update()
        {
            UpdateDestinationPosition();

            Movement.MoveTo(_selector.Transform, destinationPos, _movementSpeed, Movement.Restriction.KeepInsideClosestLimits);

            return Movement.IsNear(_selector.Transform, destinationPos, 0.5f);
        }

        public void UpdateMovementSpeed(float speed)
        {
            _movementSpeed = speed;
        }

        private void UpdateDestinationPosition()
        {
            // The timer grows only while it is below 0.5. Once it reaches 0.5,
            // CalculateDestinationPos resets it to 0, so re-targeting happens about every half
            // second of service time.
            if(_timeSinceLastDestinationPosSet >= 0.5f)
            {
                CalculateDestinationPos();
            }
            else
            {
                _timeSinceLastDestinationPosSet += Entities.Services.Time.TimeService.DeltaTime;
            }
        }

        /// <summary>
        /// Uses the side given by Facing.GetRelativeFacingDir. If that spot falls outside the
        /// camera bounds, the opposite side is used without a second check. For example, target x =
        /// 20, distance 16 and side +1 give 36; with a right bound of 30 the spot becomes 4. The y
        /// value is always the target's.
        /// </summary>
        private void CalculateDestinationPos()
        {
            var relativeDir = Facing.GetRelativeFacingDir(_selector.Transform, _target.transform);
            var screenBounds = ScreenBounds.Get(true);
            
            var xPosition = GetXPosition(relativeDir);
            if(xPosition < screenBounds.left || xPosition > screenBounds.right)
            {
                xPosition = GetXPosition(-relativeDir);
            }
            
            _timeSinceLastDestinationPosSet = 0f;
            destinationPos                  = new Vector3(xPosition, _target.transform.position.y, 0);
        }

        private float GetXPosition(int side)
        {
            return _target.transform.position.x + _distanceToApproach * side;
        }
    }
}
