/*
 * Base for transitions drawn by one masked shader: each subclass supplies a resource path, and the
 * mask texture found there is loaded on first use and cached. Every Update pushes the mask, a
 * cutoff derived from Progress, the inversion flag, colour, overlay texture and the screen-ratio
 * and flip flags into TransitionMaterial, with OnBeforeUpdate as a hook that runs first.
 */
#region

using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

#endregion

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public abstract class MaskedTransition : Transition
    {
        protected Texture2D mask;
        protected Texture2D texture;

        protected MaskedTransition(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, onComplete)
        {
            this.texture = texture;           
        }

        protected virtual Texture2D Mask
        {
            get
            {
                // Unity's bool test on Object also treats a destroyed texture as missing, so it is
                // reloaded then; a path that loads nothing leaves null and is retried on each
                // access.
                if (!mask) mask = Resources.Load<Texture2D>(TextureName);
                return mask;
            }
        }

        protected override Shader Shader
        {
            get { return Manager.Instance._MaskedShader; }
        }

        protected override void Update(ITransitionRender transitionRender)
        {
            // Runs before any material value is set, so a subclass that changes fields such as
            // _color here sees the change sent in the same update.
            OnBeforeUpdate();
            UpdateMaterialMask(Mask);
            UpdateMaterialCutoff(Progress);
            UpdateMaterialCutoffInvertedValue(_reversed);
            UpdateMaterialColor(_color);
            UpdateMaterialTexture(texture);
            TransitionMaterial.SetInt("_AdjustToScreenRatio", _adjustToScreenRatio ? 1 : 0);
            TransitionMaterial.SetInt("_FlipX", _flipX ? 1 : 0);
            TransitionMaterial.SetInt("_FlipY", _flipY ? 1 : 0);
        }

        protected virtual void OnBeforeUpdate()
        {

        }

        protected void UpdateMaterialMask(Texture2D maskToUpdate)
        {
            TransitionMaterial.SetTexture("_AlphaMask", maskToUpdate);
        }

        protected void UpdateMaterialTexture(Texture2D textureToUpdate)
        {          
            TransitionMaterial.SetTexture("_Texture", textureToUpdate);
        }

        protected void UpdateMaterialCutoff(float cutoffLevel)
        {
            // Backward playback mirrors the level: at Progress 0.25 the shader receives 0.75.
            float cutoff = _backward ? (1.0f - cutoffLevel) : cutoffLevel;
            TransitionMaterial.SetFloat("_Cutoff", cutoff);
        }

        protected void UpdateMaterialCutoffInvertedValue(bool invertCutoff)
        {
            TransitionMaterial.SetInt("_InvertedCutoff", invertCutoff ? 1 : 0);
        }

        protected void UpdateMaterialColor(Color color)
        {
            TransitionMaterial.SetColor("_Color", color);
        }

    }

}
