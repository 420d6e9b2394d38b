/*
 * Makes a corridor block report itself reached once the main camera's x position passes the
 * block's horizontal center, so the director can start combat there.
 */
using Game.Scripts.Camera;
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class CameraReachCenterBlock : CorridorBlock
    {
        private Transform _mainCamera;
        private Bounds _blockBounds;
        private Vector2 _blockCenter;

        public override void Initialize(ICorridorCombatDirector director, CorridorBlock previous, CorridorBlock next)
        {
            base.Initialize(director, previous, next);
            _mainCamera = SelectorsManager.MainCamera.transform;
            _blockCenter = CenterPos;
        }

        public override void UpdatePrepare()
        {
            base.UpdatePrepare();

            // The center is read once in Initialize, so anchors moved later are not seen; an equal
            // x counts as reached.
            if (_mainCamera.position.x < _blockCenter.x)
            {
                return;
            }
            
            director.OnReachedNextBlock(this);
        }
    }
}
