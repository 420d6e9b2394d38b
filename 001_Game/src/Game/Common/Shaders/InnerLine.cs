/*
 * Adds an inner-line effect to a mesh. Awake finds a material with the InnerLine shader among the
 * renderer's materials, or appends a new one. LateUpdate keeps that material's main texture equal
 * to the renderer's first material and pushes blur size, toughness and color to it. Disabling sets
 * the blur size to 0.
 */
using UnityEngine;

namespace Game.Common.Shaders
{
    public class InnerLine : MonoBehaviour
    {
        [Range(0, 0.004f)]
        private float blurSize = 0.005f;
        [Range(.3f, 1.0f)]
        private float toughness = 0.5f;
        public Color color = UnityEngine.Color.white;

        private static readonly int BlurSize = Shader.PropertyToID("_BlurSize");
        private static readonly int Color = Shader.PropertyToID("_Color");
        private static readonly int Toughness = Shader.PropertyToID("_Toughness");

        private MeshRenderer _meshRenderer;
        private Material _inlineMaterial;
        
        private void Awake()
        {
            _meshRenderer = GetComponent<MeshRenderer>();

            InitializeMaterial();
            _inlineMaterial.mainTexture = SharedMaterial().mainTexture;
        }

        private void InitializeMaterial()
        {
            // Reading materials returns per-renderer copies, so changes made here affect only this
            // renderer.
            var materials = _meshRenderer.materials;
            var shader = GetShader();
            
            // Searching from the end finds the last InnerLine material, so an existing one is
            // reused instead of a second being appended.
            for (var i = materials.Length - 1; i >= 0; i--)
            {
                if (materials[i].shader == shader)
                {
                    _inlineMaterial = materials[i];
                    break;
                }
            }

            if (_inlineMaterial)
                return;
            
            // The new material goes last, behind the existing ones, which keeps the first material
            // as the one SharedMaterial reads.
            var size = materials.Length + 1;
            var combinedMaterials = new Material[size];
            
            for (int i = 0, l = materials.Length; i < l; i++)
                combinedMaterials[i] = materials[i];
            
            _inlineMaterial = new Material(shader);
            combinedMaterials[size - 1] = _inlineMaterial;
            
            _meshRenderer.materials = combinedMaterials;
        }

        public void OnEnable()
        {
            enabled = true;
        }

        public void OnDisable()
        {
            enabled = false;
            _inlineMaterial.SetFloat(BlurSize, 0);
        }

        private void LateUpdate()
        {
            // Copied every frame so the effect follows texture changes on the main material.
            _inlineMaterial.mainTexture = SharedMaterial().mainTexture;
            
            if (!enabled)
                return;
            
            _inlineMaterial.SetFloat(BlurSize, blurSize);
            _inlineMaterial.SetFloat(Toughness, toughness);
            _inlineMaterial.SetColor(Color, color);
        }

        private Material SharedMaterial()
        {
            return _meshRenderer.sharedMaterial;
        }

        private static Shader GetShader()
        {
            return Shader.Find("scrapriders/Unlit/InnerLine");
        }
    }
}
