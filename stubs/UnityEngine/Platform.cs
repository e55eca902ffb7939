// Stand-in of the Unity engine's screen, input, time, application, log, web and Android bridge.
// What the host feeds in (EngineHost) is what the scripts read here.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine {

public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }
public enum RuntimePlatform { Android = 11, MetroPlayerX86 = 18 }
public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }
public enum KeyCode { Escape = 27, P = 112 }

public static class Screen {
	internal static int w = 1280, h = 720;
	internal static float screenDpi = 160f;
	internal static ScreenOrientation screenOrientation = ScreenOrientation.LandscapeLeft;
	public static int width { get { return w; } }
	public static int height { get { return h; } }
	public static float dpi { get { return screenDpi; } }
	public static ScreenOrientation orientation { get { return screenOrientation; } }
}

public static class Time {
	internal const float step = 1f / 30f;
	internal static int frame;
	/// <summary>
	/// A fixed step a frame, so a run repeats.
	/// </summary>
	public static float time { get { return frame * step; } }
	public static int frameCount { get { return frame; } }
}

/// <summary>
/// Settable here, as the host needs it.
/// </summary>
public struct Touch {
	public int fingerId { get; set; }
	public Vector2 position { get; set; }
	public Vector2 deltaPosition { get; set; }
	public TouchPhase phase { get; set; }
}

public static class Input {
	internal static List<Touch> frameTouches = new List<Touch>();
	internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
	internal static Vector3 mouse;

	public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	public static Vector3 mousePosition { get { return mouse; } }
	public static int touchCount { get { return frameTouches.Count; } }
	public static Touch GetTouch(int index) { return frameTouches[index]; }
}

public static class Application {
	internal static RuntimePlatform runningPlatform = RuntimePlatform.Android;
	internal static string dataPath;
	internal static bool quitCalled;
	internal static List<string> openedURLs = new List<string>();

	public static RuntimePlatform platform { get { return runningPlatform; } }
	public static bool isPlaying { get { return true; } }
	public static string persistentDataPath { get { return dataPath; } }
	public static void Quit() {
		quitCalled = true;
		Debug.Log("Application.Quit");
	}
	public static void OpenURL(string url) {
		openedURLs.Add(url);
		Debug.Log("Application.OpenURL: " + url);
	}
}

public static class Debug {
	internal static List<string> lines = new List<string>();
	public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
	public static void LogError(object message) { Write("Error: " + message); }
	public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
	static void Write(string s) {
		lines.Add(s);
		Console.WriteLine(s);
	}
}

public sealed class WWWForm {
	internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
	public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
}

/// <summary>
/// Posts for real with HttpClient, which honours the http_proxy setting; a coroutine that yields
/// it goes on once it is done.
/// </summary>
public sealed class WWW {
	volatile bool done;
	string m_Error, m_Text = "";
	System.Threading.Tasks.Task request;

	public WWW(string url, WWWForm form) {
		request = System.Threading.Tasks.Task.Run(async () => {
			try {
				using (HttpClient client = new HttpClient())
				using (HttpResponseMessage r = await client.PostAsync(url, new FormUrlEncodedContent(form.fields))) {
					m_Text = Encoding.UTF8.GetString(await r.Content.ReadAsByteArrayAsync());
					if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) {
				m_Error = e.Message;
			}
			done = true;
		});
	}

	/// <summary>
	/// Frames here take no time, so a coroutine that yields this waits for the answer in its frame.
	/// </summary>
	internal bool Wait() {
		request.Wait(30000);
		return done;
	}
	public string error { get { return m_Error; } }
	public string text { get { return m_Text; } }
}

/// <summary>
/// There is no Java VM here: a class gives no statics and a call does nothing.
/// </summary>
public class AndroidJavaObject {
	public AndroidJavaObject(string className, params object[] args) {}
	public void Call(string methodName, params object[] args) {}
	public T GetStatic<T>(string fieldName) { return default(T); }
}

public class AndroidJavaClass : AndroidJavaObject {
	public AndroidJavaClass(string className) : base(className) {}
}
}
