/*
 * Before each cull, this checks whether the screen size has changed. On a change it widens the
 * field of view for tall screens. It also turns the camera in world space to match the new screen
 * orientation. The last size and the last orientation index are stored so that each change is
 * handled only once.
 */
using UnityEngine;

public class DetectDeviceRotation : MonoBehaviour {

	
	ScreenOrientation lastO;
	int lastI;

	int lastWidth;
	int lastHeight;

	/// <summary>
	/// These are world-space offsets indexed by lastI. Entry 0 is zero, so on the first change
	/// lastI 0 undoes nothing.
	/// </summary>
	readonly Vector3[] orientations = new Vector3[] { new Vector3(0,0,0), new Vector3(0, -90, 0), new Vector3(0, 180, 0), new Vector3(0, 90, 0) };
	readonly float baseFOV = 60f;

	public bool adaptFOV = true;

	public bool compensateWithCamera = true;

	bool standardFieldOfView = true;

	void Awake() {

	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnPreCull() {

		if (!this.gameObject.active) return;

		ScreenOrientation o = Screen.orientation;
		float width = Screen.width; float height = Screen.height;

		// Only a change in screen size triggers the work, so an orientation change that keeps the
		// same width and height is ignored.
		if(width != lastWidth || height != lastHeight) {
			lastO = o;

			if(adaptFOV) {
				float screenratio = 1.0f * Screen.width / Screen.height;

				// For a 480x800 screen the ratio is 0.6, so the field of view becomes 60/0.6 =
				// 100.
				if(screenratio<1) {
					this.camera.fieldOfView = baseFOV / screenratio;
				} else {
					this.camera.fieldOfView = baseFOV;
				}
			}
	
			if(compensateWithCamera) {
				int i = 0;
				switch(o) {
				case ScreenOrientation.LandscapeLeft:
					i = 0; break;
				case ScreenOrientation.Portrait:
					i = 1; break;
				case ScreenOrientation.LandscapeRight:
					i = 2; break;
				case ScreenOrientation.PortraitUpsideDown:
					i = 3; break;
				default:
					i = 0; break;
				}

				// The previous offset is undone before the new one is applied, so offsets never
				// add up across changes.
				this.camera.transform.Rotate(-orientations[lastI], Space.World);
				this.camera.transform.Rotate(orientations[i], Space.World);

				lastI = i;
			}


			lastWidth = Screen.width;
			lastHeight = Screen.height;

			System.GC.Collect();
		}
	}
}
