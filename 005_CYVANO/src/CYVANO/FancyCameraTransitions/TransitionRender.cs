using System.ComponentModel;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions
{
  /// <summary>
  /// Internal class to handle the actual effects to be applied to the screen, every Camera should have
  /// this component if they want to participate in any transition using FCT.
  /// For better performance, try to remove when there is no active transitions going on (on module will do)
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class TransitionRender : MonoBehaviour, ITransitionRender
  { 
    public Material TransitionMaterial;

    /// <summary>
    /// Receives the capture of the current scene (src) and if there is a transition being played on screen this method will be called
    /// It's yield to determine how to render the scene in each specific frame where this method is called
    /// </summary>
    /// <param name="src"></param>
    /// <param name="destination"></param>
    public void OnRenderImage(RenderTexture src, RenderTexture destination)
    {
      // Runs every frame the component is on; the scene is always drawn through the material.
      Graphics.Blit(src, destination, TransitionMaterial);
    }

    /// <summary>
    /// Updates the material of this camera that holds any masked transition or distortion material
    /// </summary>
    /// <param name="transitionMaterial"></param>
    public void SetTransitionMaterial(Material transitionMaterial)
    {
      TransitionMaterial = transitionMaterial;
    }

    /// <summary>
    /// Proxy method to avoid exposing Transition to more internal classes
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public virtual void SetFloat(string key, float value)
    {
      TransitionMaterial.SetFloat(key, value);
    }

    public virtual void SetTexture(string key, Texture2D value)
    {
      TransitionMaterial.SetTexture(key, value);
    }

    /// <summary>
    /// Proxy method to avoid exposing Transition to more internal classes
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public virtual void SetInt(string key, int value)
    {
      TransitionMaterial.SetInt(key, value);
    }

    /// <summary>
    /// Proxy method to avoid exposing Transition to more internal classes
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public virtual void SetColor(string key, Color value)
    {
      TransitionMaterial.SetColor(key, value);
    }

    public bool IsEnabled() => false;

    public Camera Camera => GetComponent<Camera>();

    /// <summary>
    /// Notifies the manager first, then frees the material this component holds.
    /// </summary>
    void OnDestroy()
    {
      Manager.OnCameraComponentDestroyed(this);
      Object.Destroy(TransitionMaterial);
    }
  }
}
