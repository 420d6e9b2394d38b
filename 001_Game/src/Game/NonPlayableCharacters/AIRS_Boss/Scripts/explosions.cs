/*
 * Plays a chain of explosion objects. Awake hides every child of Elements. While the component is
 * enabled, Update activates them one by one every timeBetweenExplosions seconds, optionally
 * shaking the camera. After the last child it either loops back to the first or disables itself.
 */
using Game.Combat;
using Game.NonPlayableCharacters.AIRS_Boss.Scripts.States;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts
{
    public class Explosions : MonoBehaviour
    {
        public float timeBetweenExplosions = 0.3f;

        public bool restart = true;
        public float shakeForce = 10.0f;

        public bool withCameraShake;

        private GameObject[] _explosionObjects;
        private int _index;

        private float _timeSinceLastExplosion;

        private void Awake()
        {
            var parent = transform.Find("Elements");
            _explosionObjects = new GameObject[parent.childCount];
            for (var i = 0; i < _explosionObjects.Length; i++)
            {
                _explosionObjects[i] = parent.GetChild(i).gameObject;
                _explosionObjects[i].gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            _index = 0;
            // Starting the timer at the interval makes the first explosion fire on the first
            // Update after enabling.
            _timeSinceLastExplosion = timeBetweenExplosions;
        }

        private void Update()
        {
            _timeSinceLastExplosion += Time.deltaTime;
            if (_timeSinceLastExplosion < timeBetweenExplosions)
            {
                return;
            }
            _explosionObjects[_index].SetActive(true);

            if (withCameraShake)
            {
                Feedback.ShakeCamera(shakeForce, 10, 0.1f, 0.5f);
            }

            // Example: with 5 children and restart off, indices 0 to 4 fire 0.3 s apart and the
            // component then disables itself. Re-enabling starts again from index 0 through
            // OnEnable.
            if (_index < _explosionObjects.Length - 1)
            {
                _index++;
            }
            else if (restart)
            {
                _index = 0;
            }
            else
            {
                enabled = false;
            }

            _timeSinceLastExplosion = 0.0f;
        }
    }
}
