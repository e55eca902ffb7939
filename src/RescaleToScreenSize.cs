using UnityEngine;

/// <summary>
/// Keeps the object at the scale it started with, times the scale DeviceDependantScaling chose.
/// </summary>
public class RescaleToScreenSize : MonoBehaviour {
	public static float globalScale = 1f;
	Vector3 startScale;

	void Awake() {
		startScale = transform.localScale;
	}

	void Update() {
		transform.localScale = startScale * globalScale;
	}
}
