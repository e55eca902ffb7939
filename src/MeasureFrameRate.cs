/*
 * Shows the frame rate, recomputed about once a second, together with two external status values
 * in a label.
 */
using UnityEngine;

public class MeasureFrameRate : MonoBehaviour {

	float frameRate;
	float lastTime;
	float lastCount;
	
	public UILabel label;
	
	// Use this for initialization
	void Start () {
		useGUILayout = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time - lastTime > 1.0f)
		{
			// Frames elapsed divided by seconds elapsed; 61 frames in 1.02 s gives 59.8.
			frameRate = (Time.frameCount - lastCount) / (Time.time - lastTime);
			lastCount = Time.frameCount;
			lastTime = Time.time;
		}
		label.text = "FPS:" + frameRate.ToString("F1") + "\nUpdated: " + IFSHolder.UpdatedThisFrame + "\nBlur: " + Antialias.DidBlur;
	}
}
