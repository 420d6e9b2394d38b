/*
 * While enabled, makes the attached camera draw everything with replacementShader (the empty tag
 * replaces all shaders); disabling restores normal rendering.
 */
using UnityEngine;


public class MaskedRendererReplacement : MonoBehaviour
{
	public Shader replacementShader;

	void OnEnable()
	{
		if (!replacementShader) return;
		GetComponent<Camera>().SetReplacementShader (replacementShader, string.Empty);
	}

	
	void OnDisable()
	{		
	    GetComponent<Camera>().ResetReplacementShader();
    }
}
