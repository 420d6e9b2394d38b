/*
 * Builds a shadow copy of a chosen sprite renderer once, then removes itself. The shadow is a new
 * child object on the shadow layer. It holds an opaque SpriteRenderer, a CombatShadow, and a
 * ReflectMimetizerSpriteRenderer. That last component takes the source sprite, dynamic flag,
 * offset and tint from this component and applies them.
 */
using Game.Combat.Common;
using Game.Scripts.Components.Sprites;
using UnityEngine;

namespace Game.Scripts.Components {
  public class CreateSpriteShadow : MonoBehaviour {
    public SpriteRenderer spriteRendererToCopy;
    public bool dynamic = true;
    public Vector2 offsetPosition = Vector2.zero;
    public Color tintColor = Color.white;

    private void Start() {
      if(!spriteRendererToCopy) {
        // Returns without destroying this component, so nothing is built and the warning shows
        // once.
        Debug.LogWarning("Unable to create a shadow, no sprite to copy set in " + name + " object");

        return;
      }

      CreateMimicForSpriteRenderer();
      // Destroys only this component, not the GameObject, so the shadow is made once.
      Destroy(this);
    }

    private void CreateMimicForSpriteRenderer() {
      var shadowGameObject = new GameObject(spriteRendererToCopy.name + "_Shadow") { layer = CombatLayers.SHADOW_LAYER_INDEX };
      SpriteRenderer spriteRendererShadow = shadowGameObject.AddComponent<SpriteRenderer>();
      Color color = spriteRendererShadow.color;
      // Sets alpha to 1 on the new renderer's default color before the tint settings are applied.
      color.a = 1;
      spriteRendererShadow.color = color;

      shadowGameObject.AddComponent<CombatShadow>();
      ReflectMimetizerSpriteRenderer reflectMimetizerSpriteRenderer = shadowGameObject.AddComponent<ReflectMimetizerSpriteRenderer>();
      reflectMimetizerSpriteRenderer.parentSprite = spriteRendererToCopy;
      reflectMimetizerSpriteRenderer.dynamic = dynamic;
      reflectMimetizerSpriteRenderer.offsetPosition = offsetPosition;
      reflectMimetizerSpriteRenderer.tintColor = tintColor;

      reflectMimetizerSpriteRenderer.ApplyProperties();
      shadowGameObject.transform.SetParent(transform);
    }
  }
}
