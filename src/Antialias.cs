using UnityEngine;

/// <summary>
/// Sits on the editor's camera. The blur itself is the renderer's.
/// </summary>
public class Antialias : MonoBehaviour {
	public static bool doBlur;
	static bool didBlur;

	/// <summary>
	/// Whether the last frame drawn was blurred: doBlur as it stood when that frame was drawn.
	/// </summary>
	public static bool DidBlur { get { return didBlur; } }

	void OnPostRender() {
		didBlur = doBlur;
	}
}
