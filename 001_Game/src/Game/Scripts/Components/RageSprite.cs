/*
 * Each LateUpdate, mirrors the source renderer's sprite and sorting layer onto this renderer one
 * sorting order lower, so it draws just behind; source order 5 gives 4.
 */
using UnityEngine;

namespace Game.Scripts.Components {
  [RequireComponent(typeof(SpriteRenderer))]
  public class RageSprite : MonoBehaviour {
    public SpriteRenderer spriteRendererToCopy;

    private SpriteRenderer _spriteRenderer;

    private void Awake() {
      _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void LateUpdate() {
      _spriteRenderer.sprite = spriteRendererToCopy.sprite;
      _spriteRenderer.sortingOrder = spriteRendererToCopy.sortingOrder - 1;
      _spriteRenderer.sortingLayerID = spriteRendererToCopy.sortingLayerID;
    }
  }
}
