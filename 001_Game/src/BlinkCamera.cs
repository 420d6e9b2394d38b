/*
 * Post-processes the camera image through BlinkMaterial, pushing the inspector colour into the
 * shader's _Color property every frame before the blit.
 */
using UnityEngine;

public class BlinkCamera : MonoBehaviour {

	public Material BlinkMaterial;
	public Color _color = Color.white;
	private static readonly int ColorProperty = Shader.PropertyToID("_Color");

	// Update
	private void Update () {
		BlinkMaterial.SetColor(ColorProperty, _color);
	}
	
	private void OnRenderImage(RenderTexture src,RenderTexture dst){
		Graphics.Blit(src, dst, BlinkMaterial);
	}
}
