/*
 * Map-side view of one labyrinth room, which caches its SpriteRenderer and converts the sprite's
 * pixel size into world units. LabyrinthMap uses AnchorPos to centre on this room and uses the
 * width and height to bound panning.
 */
using UnityEngine;

namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.Map
{
    public class MapRoom : MonoBehaviour
    {
        public System.Room room;
        private SpriteRenderer _spriteRenderer;

        public SpriteRenderer spriteRenderer
        {
            get
            {
                if (!_spriteRenderer)
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }

                return _spriteRenderer;
            }
        }

        public Vector3 AnchorPos
        {
            get
            {
                var sprite = spriteRenderer.sprite;
                Vector3 worldSpriteSize = sprite.rect.size / sprite.pixelsPerUnit;
                // For example, a local position of (4, 2) and a 200×100 px sprite at 100 ppu give
                // an anchor of (-5, -2.5, 0).
                return -transform.localPosition - worldSpriteSize / 2;
            }
        }

        public float TextureWidth
        {
            get
            {
                var sprite = spriteRenderer.sprite;
                return sprite.rect.width / sprite.pixelsPerUnit;
            }
        }

        public float TextureHeight
        {
            get
            {
                var sprite = spriteRenderer.sprite;
                return sprite.rect.height / sprite.pixelsPerUnit;
            }
        }
    }
}
