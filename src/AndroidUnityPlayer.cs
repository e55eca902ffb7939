using UnityEngine;

public static class AndroidUnityPlayer {
	/// <summary>
	/// The Android activity the player runs in; null on other platforms.
	/// </summary>
	public static AndroidJavaObject CurrentActivity {
		get {
			if (Application.platform != RuntimePlatform.Android) return null;
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			return player.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}
}
