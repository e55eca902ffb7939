using UnityEngine;
using System;
using System.Collections;

public class OptionsMenu : MonoBehaviour {
	public static OptionsMenu Instance;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Reads the screen once the frame is drawn and hands it on as a JPEG.
	/// </summary>
	public IEnumerator TakeScreenshot(Action<IMetaImageFile> action) {
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToJPG();
		Destroy(tex);
		action(new JpegImageFile(bytes));
	}
}
