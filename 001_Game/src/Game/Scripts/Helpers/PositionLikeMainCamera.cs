/*
 * Copies the main camera's position onto this object every LateUpdate, keeping this object's own z
 * unless followZ is set.
 */
using UnityEngine;

namespace Game.Scripts.Helpers
{
    public class PositionLikeMainCamera : MonoBehaviour
    {
        public bool followZ;
        private Transform _trToFollow;
        private Transform _transform;
        void Start()
        {
            // The camera transform is cached once at Start, so a main camera must exist at that
            // point.
            _trToFollow = SelectorsManager.MainCamera.transform;
            _transform = transform;
        }
        
        public void LateUpdate()
        {
            // Once the cached camera is destroyed, Unity's null check makes this stop following.
            if (!_trToFollow)
            {
                return; 
            }

            var pos = _trToFollow.position;

            if (!followZ)
            {
                pos.z = _transform.position.z;    
            }
            
            _transform.position = pos;
        }
    }
}
