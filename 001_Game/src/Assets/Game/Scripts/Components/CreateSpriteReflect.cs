/*
 * Builds a mirrored copy of one sprite for reflections. At start it creates a child object on the
 * reflect layer and gives it a renderer of the same kind as the source, choosing a SpriteRenderer
 * when both sources are set. It then attaches a mimic component that keeps copying the source's
 * look. Once the copy exists the builder removes itself, so it runs once per object.
 */
using Game.Combat.Common;
using Game.Scripts.Components.Sprites;
using UnityEngine;

namespace Assets.Game.Scripts.Components
{
    public class CreateSpriteReflect : MonoBehaviour
    {
        public tk2dSprite spriteToCopy;
        public SpriteRenderer spriteRendererToCopy;
        public bool dynamic = true;
        public Vector2 offsetPosition = Vector2.zero;
        public Color tintColor = Color.white;

        private void Start()
        {
            // With no source set the method returns before Destroy, so the component stays
            // attached and does nothing further.
            if (!spriteToCopy && !spriteRendererToCopy) return;

            if (spriteRendererToCopy)
            {
                CreateMimicForSpriteRenderer();
            }
            else
            {
                CreateMimicFor2dToolkit();
            }

            // Removes only this component; the created reflection child keeps living under this
            // transform.
            Destroy(this);
        }

        private void CreateMimicForSpriteRenderer()
        {
            var go = new GameObject(spriteRendererToCopy.name + "_Reflection")
            {
                layer = CombatLayers.OBJECT_REFLECT_LAYER
            };
            
            var sr = go.AddComponent<SpriteRenderer>();
            var opaqueColor = sr.color;
            opaqueColor.a = 1f;
            sr.color = opaqueColor;
            // The vertical flip gives the mirrored look on the SpriteRenderer path; the toolkit
            // path below sets no flip.
            sr.flipY = true;

            var mimetizer = go.AddComponent<ReflectMimetizerSpriteRenderer>();
            mimetizer.parentSprite = spriteRendererToCopy;
            mimetizer.dynamic = dynamic;
            mimetizer.offsetPosition = offsetPosition;
            mimetizer.tintColor = tintColor;
            go.transform.SetParent(transform);
        }

        private void CreateMimicFor2dToolkit()
        {
            var go = new GameObject(spriteToCopy.name + "_Reflection")
            {
                layer = CombatLayers.OBJECT_REFLECT_LAYER
            };
            var sprite = go.AddComponent<tk2dSprite>();
            var opaqueColor = sprite.color;
            opaqueColor.a = 1f;
            sprite.color = opaqueColor;
            // The sprite is added before the mimic so that the mimic's Awake, which runs on
            // AddComponent, finds it with GetComponent. The opaque colour set above is later
            // replaced by the mimic's tint.
            var mimetizer = go.AddComponent<ReflectMimetizer>();
            mimetizer.parentSprite = spriteToCopy;
            mimetizer.dynamic = dynamic;
            // The Vector2 offset widens to the mimic's Vector3 field with z set to 0.
            mimetizer.offsetPosition = offsetPosition;
            mimetizer.tintColor = tintColor;
            go.transform.SetParent(transform);
        }
    }
}
