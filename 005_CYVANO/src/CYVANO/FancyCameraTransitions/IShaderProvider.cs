/*
 * Editor-hidden interface that supplies a cutoff Shader on request.
 */
using System.ComponentModel;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IShaderProvider
    {
        Shader GetCutoffShader();
    }
}
