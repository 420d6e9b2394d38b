/*
 * Image effect that runs the camera's rendered image through a transition shader each frame,
 * feeding it the inspector's delta, mask texture and colour. It also runs in edit mode.
 */
using UnityEngine;

namespace Assets.Game.Terminal.States.StartingUpComponents
{
 [ExecuteInEditMode]
    public class ImageTransition : MonoBehaviour
    {
private static readonly int Delta = Shader.PropertyToID("_Delta");
        private static readonly int Mask1 = Shader.PropertyToID("_Mask");
        private static readonly int Color = Shader.PropertyToID("_Color");

        private const string SHADER_NAME = "scrapRiders/Terminal/ImageTransition";
        public Shader TransitionShader;
        public Texture Mask;
        
        public Vector2 delta = Vector2.zero; 
        public Color color = UnityEngine.Color.black;

        private Material TransitionMaterial = null;

        /// <summary>
        /// Creates the material lazily from TransitionShader, hidden and not saved. After OnDisable
        /// destroys it, Unity's null check is true again, so a new material is made on the next
        /// render.
        /// </summary>
        Material material
        {
            get
            {
                if ( TransitionMaterial != null )
                    return TransitionMaterial;
                Debug.Log(TransitionShader);
                TransitionMaterial = new Material( TransitionShader ) { hideFlags = HideFlags.HideAndDontSave };
                return TransitionMaterial;
            }
        }

        void Start()
        {
            // Replaces any shader set in the inspector with the one found by name. The component
            // turns itself off where image effects are not supported.
            TransitionShader = Shader.Find(SHADER_NAME);
            if(SystemInfo.supportsImageEffects)
                return;

            enabled = false;
        }
        
        void OnRenderImage(RenderTexture  src, RenderTexture  dest)
        
        {
            // The properties are set on every render, so inspector changes take effect
            // immediately.
            material.SetVector(Delta, delta);
            material.SetTexture(Mask1, Mask);
            material.SetColor(Color,color);

            Graphics.Blit( src, dest, material );
        }

        void Update()
        {
        }

        void OnDisable()
        {
            if ( TransitionMaterial )
            {
                DestroyImmediate( TransitionMaterial );
            }
        }
    }
}
