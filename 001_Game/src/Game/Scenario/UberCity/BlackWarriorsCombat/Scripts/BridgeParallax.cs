/*
 * Shifts two scenery layers horizontally, opposite to the camera, to fake depth. Each layer moves
 * by a different fraction of the camera's offset from the front layer's starting x.
 */
using Game.Scripts.Camera;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.Scripts
{
    public class BridgeParallax : MonoBehaviour
    {
        public Transform backgroundTr;
        public Transform frontCitiesTr;

        private Transform _cameraTr;

        private Vector3 _centerPosition;

        /// <summary>
        /// Looks up the camera group's transform on first use and caches it. Returns null until
        /// SelectorsManager provides one, and Update relies on that before the private field is
        /// read directly below.
        /// </summary>
        private Transform cameraTr
        {
            get
            {
                if (_cameraTr)
                {
                    return _cameraTr;
                }

                var cameraGroup = SelectorsManager.CameraGroup;

                if (!cameraGroup)
                {
                    return null;
                }

                _cameraTr = cameraGroup.transform;

                return _cameraTr;
            }
        }

        private void Awake()
        {
            _centerPosition = frontCitiesTr.position;
        }

        private void Update()
        {
            if (!cameraTr)
            {
                return;
            }

            SetHorizontalParallax();
        }

        private void SetHorizontalParallax()
        {
            var cameraPosition = _cameraTr.position;

            var y1 = frontCitiesTr.position;
            // Example: with centre x 100 and camera x 120, the front layer goes to 100 + (-20 ×
            // 0.05) = 99. The background goes to 100 + (-20 × 0.0125) - 10 = 89.75, so it moves a
            // quarter as much and sits 10 units further left.
            y1.x = _centerPosition.x + (_centerPosition.x - cameraPosition.x) * 0.05f;
            frontCitiesTr.position = y1;

            var y2 = backgroundTr.position;
            y2.x = _centerPosition.x + (_centerPosition.x - cameraPosition.x) * 0.0125f - 10;
            backgroundTr.position = y2;
        }
    }
}
