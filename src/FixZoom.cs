/*
 * After movement each frame, this resets the scale and keeps the height between minHeight and
 * maxHeight.
 */
using UnityEngine;

public class FixZoom : MonoBehaviour {

	public float minHeight = 1f;
	public float maxHeight = 40f;

	Vector3 minPos;
	Vector3 maxPos;
	
	void Start() {
	
	}
	
	void LateUpdate() {
		transform.localScale = new Vector3(1, 1, 1);
		Vector3 tmpPos = this.transform.position;
		
		if (tmpPos.y > maxHeight) {
			this.transform.position = maxPos;
		}
		else if (tmpPos.y < minHeight) {
			this.transform.position = minPos;
		}
		else {
			// An in-range position is remembered with clamped heights, so an out-of-range frame
			// snaps back to the last valid x and z.
			maxPos = tmpPos;
			minPos = tmpPos;
			maxPos.y = maxHeight;
			minPos.y = minHeight;
		}
		
	}
}
