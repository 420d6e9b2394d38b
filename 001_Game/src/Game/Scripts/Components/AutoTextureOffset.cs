/*
 * Scrolls a renderer's texture at a constant speed by advancing the offset half of _MainTex_ST
 * through a MaterialPropertyBlock, so the shared material itself is left unchanged.
 */
using UnityEngine;

namespace Game.Scripts.Components {
  public class AutoTextureOffset : MonoBehaviour {
    private static readonly int MainTexSt = Shader.PropertyToID("_MainTex_ST");

    public Vector2 speed = new Vector2(0, 0);

    private Renderer _renderer;
    private MaterialPropertyBlock _materialPropertyBlock;

    private void Awake() {
      _renderer = GetComponent<Renderer>();
      _materialPropertyBlock = new MaterialPropertyBlock();
      _renderer.GetPropertyBlock(_materialPropertyBlock);
      // Seeds the block from the shared material so the tiling (x, y) and starting offset carry
      // over.
      _materialPropertyBlock.SetVector(MainTexSt, _renderer.sharedMaterial.GetVector(MainTexSt));
    }

    private void Update() {
      Vector4 property = _materialPropertyBlock.GetVector(MainTexSt);
      // z and w hold the offset, so speed (0.5, 0) moves it 0.5 per second; values keep growing
      // without wrapping.
      property.z += Time.deltaTime * speed.x;
      property.w += Time.deltaTime * speed.y;
      _materialPropertyBlock.SetVector(MainTexSt, property);
      _renderer.SetPropertyBlock(_materialPropertyBlock);
    }
  }
}
