// Stand-in of the Unity engine: the small part for the host (example/ and tests), which builds the
// scene in code, plays frames, sets the screen, feeds input and asks whether Quit was called.
using System.Collections.Generic;

namespace UnityEngine {

public static class EngineHost {
	class Finger {
		public Vector2 position, last;
		public bool began = true, released;
	}
	static SortedDictionary<int, Finger> fingers = new SortedDictionary<int, Finger>();
	static HashSet<KeyCode> keys = new HashSet<KeyCode>();

	/// <summary>
	/// While the scene is built, nothing gets messages; EndScene wakes what is active.
	/// </summary>
	public static void BeginScene() { Scene.loading = true; }
	public static void EndScene() {
		Scene.loading = false;
		Scene.AwakeAll();
	}

	/// <summary>
	/// Takes the tree out of the scene, as a prefab: it runs only once instantiated.
	/// </summary>
	public static void MakeAsset(GameObject go) {
		go.isAsset = true;
		for (int i = 0; i < go.transform.childCount; i++) MakeAsset(go.transform.GetChild(i).gameObject);
	}

	public static void RegisterResource(string path, Object asset) { Resources.assets[path] = asset; }

	public static string PersistentDataPath { get { return Application.dataPath; } set { Application.dataPath = value; } }
	public static RuntimePlatform Platform { get { return Application.runningPlatform; } set { Application.runningPlatform = value; } }
	public static bool QuitCalled { get { return Application.quitCalled; } }
	public static List<string> OpenedURLs { get { return Application.openedURLs; } }
	public static List<string> Log { get { return Debug.lines; } }
	/// <summary>
	/// The lines of the last frame drawn, two points each.
	/// </summary>
	public static List<Vector3> Lines { get { return GL.lines; } }

	public static IEnumerable<GameObject> SceneObjects {
		get {
			foreach (GameObject go in Scene.objects.ToArray()) if (!go.isAsset) yield return go;
		}
	}

	public static void SetScreen(int width, int height, ScreenOrientation orientation) {
		Screen.w = width;
		Screen.h = height;
		Screen.screenOrientation = orientation;
	}
	public static float Dpi { get { return Screen.screenDpi; } set { Screen.screenDpi = value; } }

	/// <summary>
	/// A finger goes down, or moves where it is down already.
	/// </summary>
	public static void SetTouch(int fingerId, float x, float y) {
		Finger f;
		if (!fingers.TryGetValue(fingerId, out f) || f.released) {
			fingers[fingerId] = f = new Finger();
			f.last = new Vector2(x, y);
		}
		f.position = new Vector2(x, y);
	}
	public static void ReleaseTouch(int fingerId) {
		Finger f;
		if (fingers.TryGetValue(fingerId, out f)) f.released = true;
	}
	public static void SetMouse(float x, float y) { Input.mouse = new Vector3(x, y, 0); }
	public static void PressKey(KeyCode key) { keys.Add(key); }

	public static void Focus(bool focus) {
		foreach (MonoBehaviour mb in Scene.Behaviours()) Scene.Send(mb, "OnApplicationFocus", focus, true);
	}

	/// <summary>
	/// OnApplicationQuit to every active script; one that returns IEnumerator runs as a coroutine.
	/// </summary>
	public static void Quit() {
		foreach (MonoBehaviour mb in Scene.Behaviours()) Scene.Send(mb, "OnApplicationQuit", null);
	}

	/// <summary>
	/// One frame: input, Start, Update, coroutines, LateUpdate, destruction, Start of what became
	/// active meanwhile, the cameras (OnPreCull, OnPostRender), the end of the frame.
	/// </summary>
	public static void Frame() {
		ReadInput();
		StartNew();
		Call("Update");
		Scene.ResumeCoroutines(false);
		Call("LateUpdate");
		Scene.DestroyPending();
		StartNew();
		GL.lines.Clear();
		List<Camera> cameras = new List<Camera>((Camera[])Object.FindObjectsOfType(typeof(Camera)));
		cameras.RemoveAll(c => !c.enabled);
		foreach (Camera c in cameras) c.Render();
		Scene.ResumeCoroutines(true);
		Scene.DestroyPending();
		Time.frame++;
	}

	static void StartNew() {
		foreach (MonoBehaviour mb in Scene.Behaviours())
			if (!mb.started && mb.enabled && !mb.destroyed) {
				mb.started = true;
				Scene.Send(mb, "Start", null);
			}
	}

	static void Call(string message) {
		foreach (MonoBehaviour mb in Scene.Behaviours())
			if (mb.started && mb.enabled) Scene.Send(mb, message, null);
	}

	static void ReadInput() {
		Input.frameTouches.Clear();
		List<int> gone = new List<int>();
		foreach (KeyValuePair<int, Finger> entry in fingers) {
			Finger f = entry.Value;
			Touch t = new Touch();
			t.fingerId = entry.Key;
			t.position = f.position;
			t.deltaPosition = f.position - f.last;
			if (f.began) t.phase = TouchPhase.Began;
			else if (f.released) t.phase = TouchPhase.Ended;
			else t.phase = t.deltaPosition.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
			if (t.phase == TouchPhase.Ended) gone.Add(entry.Key);
			f.began = false;
			f.last = f.position;
			Input.frameTouches.Add(t);
		}
		foreach (int id in gone) fingers.Remove(id);
		Input.keysDown = new HashSet<KeyCode>(keys);
		keys.Clear();
	}

	/// <summary>
	/// Destroys the whole scene and sets time, input, screen and flags back, for the next test.
	/// </summary>
	public static void Reset() {
		foreach (GameObject go in Scene.objects.ToArray())
			if (go.transform.parent == null) Scene.DestroyNow(go);
		Scene.toDestroy.Clear();
		Scene.coroutines.Clear();
		Scene.loading = false;
		Resources.assets.Clear();
		fingers.Clear();
		keys.Clear();
		Input.frameTouches.Clear();
		Input.keysDown.Clear();
		Time.frame = 0;
		Random.seed = 12345;
		Application.quitCalled = false;
		Application.openedURLs.Clear();
		Debug.lines.Clear();
		GL.lines.Clear();
		SetScreen(1280, 720, ScreenOrientation.LandscapeLeft);
		Screen.screenDpi = 160f;
		Application.runningPlatform = RuntimePlatform.Android;
	}
}
}
