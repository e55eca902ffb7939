/*
 * Each frame before culling, this keeps the camera above its target and sets the clip planes to a
 * band of buffer units around the target's depth.
 */
using UnityEngine;

public class ChangeNearAndFarDistance : MonoBehaviour {

	public Transform target;
	public float distance;
	public float buffer = 50f;
	
	void OnPreCull() {

		// The camera is kept at least 0.3 above the target.
		if(camera.transform.position.y - target.position.y < 0.3f) {

			Vector3 cameraPosition = camera.transform.position;
			cameraPosition.y = target.position.y + 0.3f;
			camera.transform.position = cameraPosition;

		}

		distance = camera.transform.position.y - target.position.y;
		// The near plane never drops below 0.03; with a distance of 10 and a buffer of 50, near
		// becomes 0.03 and far becomes 60.
		camera.near = Mathf.Max(0.03f, distance - buffer);
		camera.far = distance + buffer;
		camera.ResetProjectionMatrix();
	}
}
