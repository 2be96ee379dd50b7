/*
 * Each render of currC clears to color and draws every object with the replacement shader, then
 * sets it to clear nothing.
 */
using UnityEngine;

public class cameraYingzi : MonoBehaviour {
	public Camera currC;
	public Shader shader;

	void OnPreRender () {
		currC.clearFlags = CameraClearFlags.Color;
		currC.clearFlags = CameraClearFlags.Color;
		currC.SetReplacementShader(shader, "");
	}

	void OnPostRender () {
		currC.clearFlags = CameraClearFlags.Nothing;
	}
}
