/*
 * Editor-hidden rendering interface that exposes a Camera, sets named float, texture, int and
 * color values, assigns a transition Material and reports whether it is enabled.
 */
using System.ComponentModel;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITransitionRender
    {
        Camera Camera { get; }
        void SetFloat(string key, float value);
        void SetTexture(string key, Texture2D value);
        void SetInt(string key, int value);
        void SetColor(string key, Color value);
        void SetTransitionMaterial(Material material);
        bool IsEnabled();
    }
}
