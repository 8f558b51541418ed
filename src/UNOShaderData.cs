/*
 * Copies the inspector shadow colour and lightmap opacity into global shader properties at Start,
 * in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class UNOShaderData : MonoBehaviour {

	public Color UNOShaderShadowColor;
	public float UNOShaderLightmapOpacity;
	/// <summary>
	/// The values are sent only at Start, so inspector changes take effect on the next Start.
	/// </summary>
	void Start() 
	{
		Shader.SetGlobalColor ("_UNOShaderShadowColor", UNOShaderShadowColor);
		Shader.SetGlobalFloat ("_UNOShaderLightmapOpacity", UNOShaderLightmapOpacity);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
