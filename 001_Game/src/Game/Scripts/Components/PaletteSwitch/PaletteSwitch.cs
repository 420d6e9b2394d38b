/*
 * Gives the renderer a randomly chosen texture for the shader's _Palette property, once in Awake
 * and again on each PickRandomPalette call.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Scripts.Components.PaletteSwitch
{
    [RequireComponent(typeof(Renderer))]
    public class PaletteSwitch : MonoBehaviour
    {
        public Texture2D[] palettes;

        private static readonly int Palette = Shader.PropertyToID("_Palette");
        private MaterialPropertyBlock _materialPropertyBlock;
        private Renderer _renderer;

        private void Awake()
        {
            _materialPropertyBlock = new MaterialPropertyBlock();
            _renderer = GetComponent<Renderer>();

            PickRandomPalette();
        }

        public void PickRandomPalette()
        {
            // The int overload excludes the upper bound, so any entry can be picked; palettes
            // needs at least one entry.
            var randomPalette = palettes[Random.Range(0, palettes.Length)];
            
            // Reading the block first keeps other per-renderer overrides, and the shared material
            // stays untouched.
            _renderer.GetPropertyBlock(_materialPropertyBlock);
            _materialPropertyBlock.SetTexture(Palette, randomPalette);
            _renderer.SetPropertyBlock(_materialPropertyBlock);
        }
    }
}
