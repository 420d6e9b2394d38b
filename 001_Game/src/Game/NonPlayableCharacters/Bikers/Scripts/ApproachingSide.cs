/*
 * Drives a biker onto the screen from the side it is already on. On entry it tells the pilot's
 * combat state machine to play "Riding_Idle", starts the slow ride clip and moves the biker just
 * outside the nearer camera edge. Each update then rides it toward a point near that edge, and
 * hands over to "PrepareCharge" on arrival. The three Configure calls must all run before
 * PerformEnter, since entry uses the selector, the animator and the pilot FSM.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Bikers.Scripts
{
    public class ApproachingSide : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>, IConfigurable<global::NonPlayableCharacters.NpcFSM>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        /// <summary>
        /// Not the biker's own machine but the CombatFsm of the NpcFSM passed to Configure, so
        /// entry can drive the rider's animation separately from the bike's.
        /// </summary>
        private NpcCombatFSM _pilotCombatFsm;

        private const string SLOW_RIDE_ANIMATION = "Ride_Slow";
        
        /// <summary>
        /// Set only by PlaceEnemy on entry and read every update as the ride target.
        /// </summary>
        private Vector3 _destinationPos;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public void Configure(global::NonPlayableCharacters.NpcFSM dependency)
        {
            _pilotCombatFsm = dependency.CombatFsm;
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _pilotCombatFsm.SetCurrentState("PlayAnimation",DataBundle.Create().PutString("Riding_Idle"), true);
            _clipAnimator.PlayAnimation(SLOW_RIDE_ANIMATION, 0, -1f, false);
            PlaceEnemy();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Speed 6 is passed each frame; arrival is checked on x and y only, because
            // Vector2.Distance drops the z of both positions.
            Movement.MoveTo(_selector.Transform,_destinationPos, 6f);
            if (Vector2.Distance(_selector.Transform.position, _destinationPos) < 0.2f)
            {
                ParentStateMachineMb.SetCurrentState("PrepareCharge");
            }
        }

        /// <summary>
        /// Example with camera right at 10 and the biker at x=12: the side is 1, so the biker jumps
        /// to x=15 and its destination is x=11, which is still 1 unit past the edge.
        /// </summary>
        private void PlaceEnemy()
        {
            var cameraBounds = ScreenBounds.Get();
            var currentSide = GetCurrentSide(cameraBounds.center.x);
            var spawnPos = _selector.Transform.position;
            float cameraSideLimitPosX;
             if (currentSide ==1)
             {
                  cameraSideLimitPosX = cameraBounds.right + 5f;
                 _destinationPos  = new Vector3(cameraSideLimitPosX - 4f, spawnPos.y,spawnPos.z);
             }
             else
             {
                 cameraSideLimitPosX = cameraBounds.left - 5f;
                 _destinationPos  = new Vector3(cameraSideLimitPosX + 4f, spawnPos.y,spawnPos.z);
             }

             spawnPos.x = cameraSideLimitPosX;
             _selector.Transform.position = spawnPos;
             // Faces away from its own side, which is toward the camera centre.
             _selector.FaceTo(-currentSide);
        }

        private int GetCurrentSide(float cameraCenterPos)
        {
            // A position exactly at the centre counts as the right side (1).
            return _selector.Transform.position.x < cameraCenterPos ? -1 : 1;
        }
    }
}
