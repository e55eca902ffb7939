using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene of the start (example/) on a storage folder of its own and plays events, as the
/// start does.
/// </summary>
static class Game {
	public static string Dir;
	static string root = Directory.CreateTempSubdirectory("ifs-test").FullName;
	static int folders;

	static Game() {
		AppDomain.CurrentDomain.ProcessExit += delegate { Directory.Delete(root, true); };
	}

	/// <summary>
	/// A new folder, removed with the others when the run ends.
	/// </summary>
	public static string TempDir() { return Directory.CreateDirectory(Path.Combine(root, (++folders).ToString())).FullName; }

	public static void Start(string scene, string dir = null, RuntimePlatform platform = RuntimePlatform.Android, float dpi = 160) {
		EngineHost.Reset();
		EngineHost.Platform = platform;
		EngineHost.Dpi = dpi;
		// The scripts' statics outlive a scene, which the engine never reloads; a new test starts clean.
		IFSHolder.fileToLoadOnStart = string.Empty;
		IFSHolder.showControls = true;
		typeof(Singleton<NotifyHelper>).GetField("isQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Dir = dir ?? TempDir();
		EngineHost.PersistentDataPath = Dir;
		Scenes.Build(scene);
	}

	public static void Play(params string[] events) {
		foreach (string e in events) Player.Apply(e);
	}

	public static void Frames(int n) { Play("frames " + n); }

	public static void OpenEditor() {
		Start("app");
		Play("frames 1", "level 02_Editor", "frames 2");
	}

	/// <summary>
	/// Plays frames until the condition holds, giving the worker threads time.
	/// </summary>
	public static void FramesUntil(Func<bool> condition) {
		for (int i = 0; i < 300 && !condition(); i++) {
			EngineHost.Frame();
			Thread.Sleep(5);
		}
		Assert.True(condition());
	}

	/// <summary>
	/// Plays two frames, then frames until every photo has been placed, new ones once their image is read.
	/// </summary>
	public static void UntilPlaced() {
		Frames(2);
		FramesUntil(() => FindAll<GalleryElement>().All(e => e.hasBeenPlaced));
	}

	public static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	public static T[] FindAll<T>() where T : UnityEngine.Object { return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)); }
	public static bool Logged(string text) { return EngineHost.Log.Any(l => l.Contains(text)); }

	/// <summary>
	/// The screen pixel of a world point, through the main camera.
	/// </summary>
	public static Vector2 Pixel(Vector3 world) {
		Camera c = Camera.main;
		Vector3 p = (c.projectionMatrix * c.worldToCameraMatrix).MultiplyPoint(world);
		return new Vector2((p.x + 1) / 2 * Screen.width, (p.y + 1) / 2 * Screen.height);
	}

	public static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f) {
		Assert.True((expected - actual).magnitude < within, "expected " + expected + ", got " + actual);
	}

	public static void Touch(int finger, Vector2 pixel) { EngineHost.SetTouch(finger, pixel.x, pixel.y); }

	public static Transformation Map(float a, float b, float c, float d, float e, float f) {
		Transformation t = new Transformation();
		t.a = a; t.b = b; t.c = c; t.d = d; t.e = e; t.f = f;
		return t;
	}

	public static IFSProject Project(params Transformation[] maps) {
		IFSProject project = new IFSProject();
		project.ifs = new IFS();
		project.ifs.transformations.AddRange(maps);
		return project;
	}

	/// <summary>
	/// Writes NAME.jpg, width x height, with the project inside, and NAME.ifs beside it when asked.
	/// Needs a camera in the scene, since a project records the camera's pose.
	/// </summary>
	public static string Photo(string name, int width, int height, IFSProject project, bool withIfs) {
		MemoryStream ms = new MemoryStream();
		project.SaveToStream(ms);
		JpegImageFile image = new JpegImageFile(new Texture2D(width, height).EncodeToJPG());
		MetaData.InsertByteStream(image, ms);
		string path = Path.Combine(Dir, name);
		using (FileStream f = File.Create(path + ".jpg")) image.Save(f);
		if (withIfs) File.WriteAllBytes(path + ".ifs", ms.ToArray());
		return path + ".ifs";
	}

	public static GalleryElement Element(string name) { return FindAll<GalleryElement>().First(e => e.name == name); }

	public static int FractalVertices() {
		return EngineHost.SceneObjects.Where(o => o.name == "MeshHolder" && o.activeInHierarchy)
			.Sum(o => o.GetComponent<MeshFilter>().sharedMesh.vertexCount);
	}

	public static Mesh FractalMesh() {
		return EngineHost.SceneObjects.First(o => o.name == "MeshHolder" && o.activeInHierarchy).GetComponent<MeshFilter>().sharedMesh;
	}
}
