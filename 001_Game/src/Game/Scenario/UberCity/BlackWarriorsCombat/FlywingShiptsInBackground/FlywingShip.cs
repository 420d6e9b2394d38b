/*
 * Moves a background ship to the right at a random speed of 10–30 units per second, with a random
 * sprite picked each time the object is enabled. It deactivates itself once its x passes
 * endPosition, which the spawner sets before enabling it.
 */
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.FlywingShiptsInBackground
{
    public class FlywingShip : MonoBehaviour
    {
        public Sprite[] shipSprites;
        public float endPosition;
        private SpriteRenderer _spriteRenderer;
        private Transform _tr;
        private float _speed;

        private void Awake()
        {
            _tr = transform;
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void OnEnable()
        {
            _spriteRenderer.sprite = shipSprites[Random.Range(0, shipSprites.Length)];
            _speed = Random.Range(10f, 30f);
        }

        private void Update()
        {
            var position = _tr.position;

            if (position.x > endPosition)
            {
                gameObject.SetActive(false);
            }

            position.x += _speed * Time.deltaTime;
            _tr.position = position;
        }
    }
}
