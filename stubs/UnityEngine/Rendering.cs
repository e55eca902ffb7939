// Stand-in of the Unity engine's cameras, meshes, materials, textures, render targets, colliders
// and resources. It draws nothing: meshes, materials and textures hold data, GL keeps the lines a
// frame gives.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

public sealed class Camera : Behaviour {
	public float fieldOfView = 60f;
	public float near = 0.3f;
	public float far = 1000f;
	public RenderTexture targetTexture;
	Matrix4x4 m_Projection;
	bool customProjection;

	/// <summary>
	/// The enabled camera tagged MainCamera.
	/// </summary>
	public static Camera main {
		get {
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
				Camera c = go.GetComponent<Camera>();
				if (c != null && c.enabled) return c;
			}
			return null;
		}
	}

	public float aspect { get { return (float)Screen.width / Screen.height; } }

	public Matrix4x4 projectionMatrix {
		get { return customProjection ? m_Projection : Matrix4x4.Perspective(fieldOfView, aspect, near, far); }
		set { m_Projection = value; customProjection = true; }
	}
	public void ResetProjectionMatrix() { customProjection = false; }

	/// <summary>
	/// The camera looks along its +z; view space looks along -z.
	/// </summary>
	public Matrix4x4 worldToCameraMatrix {
		get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
	}

	public Ray ScreenPointToRay(Vector3 position) {
		Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
		float x = 2f * position.x / Screen.width - 1f, y = 2f * position.y / Screen.height - 1f;
		Vector3 a = inv.MultiplyPoint(new Vector3(x, y, -1f)), b = inv.MultiplyPoint(new Vector3(x, y, 1f));
		return new Ray(a, b - a);
	}

	/// <summary>
	/// position.z is the distance in front of the camera.
	/// </summary>
	public Vector3 ViewportToWorldPoint(Vector3 position) {
		Vector3 v = projectionMatrix.inverse.MultiplyPoint(new Vector3(2f * position.x - 1f, 2f * position.y - 1f, -1f));
		v = v * (position.z / -v.z);
		return worldToCameraMatrix.inverse.MultiplyPoint3x4(v);
	}

	/// <summary>
	/// Renders this camera now, also where it is disabled: OnPreCull and OnPostRender reach the
	/// scripts beside it.
	/// </summary>
	public void Render() {
		Scene.Send(gameObject, "OnPreCull", null, false);
		Scene.Send(gameObject, "OnPostRender", null, false);
	}
}

public class Renderer : Component {
	[SerializeField] Material m_Material;
	[SerializeField] bool m_Enabled = true;
	bool ownsMaterial;

	public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	public Material sharedMaterial { get { return m_Material; } set { m_Material = value; ownsMaterial = false; } }

	/// <summary>
	/// The first read gives this renderer its own copy of the shared material.
	/// </summary>
	public Material material {
		get {
			if (!ownsMaterial) {
				m_Material = m_Material == null ? new Material("Diffuse") : new Material(m_Material);
				ownsMaterial = true;
			}
			return m_Material;
		}
		set { m_Material = value; ownsMaterial = true; }
	}

	public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

	internal static Bounds WorldBounds(Transform t, Bounds local) {
		Matrix4x4 m = t.localToWorldMatrix;
		Vector3 c = local.center, e = local.extents;
		Bounds b = new Bounds(m.MultiplyPoint3x4(c - e), Vector3.zero);
		for (int i = 1; i < 8; i++)
			b.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
		return b;
	}
}

public class MeshRenderer : Renderer {
	public override Bounds bounds {
		get {
			MeshFilter f = GetComponent<MeshFilter>();
			return f == null || f.sharedMesh == null ? base.bounds : WorldBounds(transform, f.sharedMesh.bounds);
		}
	}
}

public sealed class MeshFilter : Component {
	[SerializeField] Mesh m_Mesh;
	bool ownsMesh;

	public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; ownsMesh = false; } }

	/// <summary>
	/// The first read gives this filter its own copy of the shared mesh.
	/// </summary>
	public Mesh mesh {
		get {
			if (!ownsMesh) {
				m_Mesh = m_Mesh == null ? new Mesh() : (Mesh)Object.Instantiate(m_Mesh);
				ownsMesh = true;
			}
			return m_Mesh;
		}
		set { m_Mesh = value; ownsMesh = true; }
	}
}

/// <summary>
/// Its arrays go in and out as copies, as in the engine.
/// </summary>
public sealed class Mesh : Object {
	Vector3[] m_Vertices = new Vector3[0];
	Vector2[] m_UV = new Vector2[0];
	Color[] m_Colors = new Color[0];
	int[] m_Triangles = new int[0];

	public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
	public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = (Vector2[])value.Clone(); } }
	public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
	public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
	public int vertexCount { get { return m_Vertices.Length; } }

	public Bounds bounds {
		get {
			if (m_Vertices.Length == 0) return new Bounds();
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			return b;
		}
	}

	public void Optimize() {}

	internal static Mesh Cube() {
		Mesh m = new Mesh();
		m.name = "Cube";
		Vector3[] v = new Vector3[8];
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
		m.m_Vertices = v;
		return m;
	}
}

public class Shader : Object {}

public class Material : Object {
	public Texture mainTexture;
	public Color color = Color.white;
	public Shader shader = new Shader();

	public Material(string contents) { name = contents; }
	public Material(Material source) {
		name = source.name;
		mainTexture = source.mainTexture;
		color = source.color;
		shader = source.shader;
	}
	public bool SetPass(int pass) { return true; }
}

public class Texture : Object {
	public virtual int width { get { return 0; } }
	public virtual int height { get { return 0; } }
}

public enum TextureFormat { RGB24 = 3 }

/// <summary>
/// Pixels in memory, RGBA, bottom row first; encoding and decoding are handed on to StbImageWriteSharp
/// and StbImageSharp.
/// </summary>
public class Texture2D : Texture {
	int m_Width, m_Height;
	byte[] pixels;
	static int nextId = 1;
	int nativeId;

	public Texture2D(int width, int height) {
		m_Width = width;
		m_Height = height;
		pixels = new byte[width * height * 4];
		nativeId = nextId++;
	}
	public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) {}

	public override int width { get { return m_Width; } }
	public override int height { get { return m_Height; } }
	public int GetNativeTextureID() { return nativeId; }

	public void SetPixel(int x, int y, Color c) {
		int i = (y * m_Width + x) * 4;
		pixels[i] = (byte)(Mathf.Clamp(c.r, 0, 1) * 255);
		pixels[i + 1] = (byte)(Mathf.Clamp(c.g, 0, 1) * 255);
		pixels[i + 2] = (byte)(Mathf.Clamp(c.b, 0, 1) * 255);
		pixels[i + 3] = (byte)(Mathf.Clamp(c.a, 0, 1) * 255);
	}
	public void Apply() {}

	/// <summary>
	/// Reads from RenderTexture.active, or the screen where none is active, as far as both reach.
	/// Nothing is drawn, so what it reads is blank.
	/// </summary>
	public void ReadPixels(Rect source, int destX, int destY) {
		RenderTexture from = RenderTexture.active;
		int w = Math.Min((int)source.width, (from == null ? Screen.width : from.width) - (int)source.x);
		int h = Math.Min((int)source.height, (from == null ? Screen.height : from.height) - (int)source.y);
		for (int y = 0; y < h && y + destY < m_Height; y++)
			for (int x = 0; x < w && x + destX < m_Width; x++)
				SetPixel(x + destX, y + destY, Color.black);
	}

	public byte[] EncodeToJPG() { return EncodeToJPG(75); }
	public byte[] EncodeToJPG(int quality) {
		byte[] flipped = new byte[pixels.Length];
		int row = m_Width * 4;
		for (int y = 0; y < m_Height; y++) Buffer.BlockCopy(pixels, y * row, flipped, (m_Height - 1 - y) * row, row);
		MemoryStream ms = new MemoryStream();
		new StbImageWriteSharp.ImageWriter().WriteJpg(flipped, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
		return ms.ToArray();
	}

	internal static Texture2D Decode(byte[] data, string name) {
		StbImageSharp.ImageResult img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
		Texture2D t = new Texture2D(img.Width, img.Height);
		int row = img.Width * 4;
		for (int y = 0; y < img.Height; y++) Buffer.BlockCopy(img.Data, y * row, t.pixels, (img.Height - 1 - y) * row, row);
		t.name = name;
		return t;
	}
}

/// <summary>
/// A target a camera draws into instead of the screen; nothing is drawn here, so it holds its size.
/// </summary>
public class RenderTexture : Texture {
	int m_Width, m_Height;

	public static RenderTexture active;

	public RenderTexture(int width, int height, int depth) {
		m_Width = width;
		m_Height = height;
	}

	public override int width { get { return m_Width; } }
	public override int height { get { return m_Height; } }
}

/// <summary>
/// Keeps the lines of the frame being drawn, in world space.
/// </summary>
public static class GL {
	public const int LINES = 1;
	internal static List<Vector3> lines = new List<Vector3>();
	static int mode;
	static List<Vector3> pending = new List<Vector3>();

	public static void PushMatrix() {}
	public static void PopMatrix() {}
	public static void Color(Color c) {}
	public static void Begin(int mode) {
		GL.mode = mode;
		pending.Clear();
	}
	public static void Vertex(Vector3 v) { pending.Add(v); }
	public static void End() {
		if (mode == LINES) lines.AddRange(pending.GetRange(0, pending.Count & ~1));
		pending.Clear();
	}
}

public static class Gizmos {
	public static Color color { get; set; }
	public static Matrix4x4 matrix { get; set; }
	public static void DrawWireCube(Vector3 center, Vector3 size) {}
	public static void DrawLine(Vector3 from, Vector3 to) {}
}

public class Collider : Component {
	[SerializeField] bool m_Enabled = true;
	public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	internal virtual bool Raycast(Ray ray, out float distance) {
		distance = 0;
		return false;
	}
}

public sealed class BoxCollider : Collider {
	public Vector3 center;
	public Vector3 size = Vector3.one;

	public override Bounds bounds { get { return Renderer.WorldBounds(transform, new Bounds(center, size)); } }

	/// <summary>
	/// Tests the box in its own space, so a turned box is hit where it lies.
	/// </summary>
	internal override bool Raycast(Ray ray, out float distance) {
		Matrix4x4 inv = transform.worldToLocalMatrix;
		Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
		Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
		float near = float.NegativeInfinity, far = float.PositiveInfinity;
		for (int i = 0; i < 3; i++) {
			float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
			float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
			if (Math.Abs(di) < 1e-9f) {
				if (oi < lo || oi > hi) { distance = 0; return false; }
				continue;
			}
			float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
		}
		distance = near >= 0 ? near : far;
		return near <= far && far >= 0;
	}
}

public struct RaycastHit {
	public Vector3 point;
	public float distance;
	public Collider collider;
	public Transform transform { get { return collider == null ? null : collider.transform; } }
}

public static class Physics {
	/// <summary>
	/// The nearest enabled collider on an active object that the ray meets.
	/// </summary>
	public static bool Raycast(Ray ray, out RaycastHit hit) {
		hit = new RaycastHit();
		bool found = false;
		foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider))) {
			float d;
			if (c.enabled && c.Raycast(ray, out d) && (!found || d < hit.distance)) {
				found = true;
				hit.distance = d;
				hit.point = ray.GetPoint(d);
				hit.collider = c;
			}
		}
		return found;
	}
}

/// <summary>
/// Textures load from image files under Resources/ beside the program (src/Resources/ is copied
/// there); other assets, such as prefabs, are the ones the host registered.
/// </summary>
public static class Resources {
	internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

	public static Object Load(string path) {
		Object found;
		if (assets.TryGetValue(path, out found)) return found;
		foreach (string ext in new string[] { ".png", ".jpg" }) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
			if (File.Exists(file)) return assets[path] = Texture2D.Decode(File.ReadAllBytes(file), Path.GetFileName(path));
		}
		return null;
	}
}
}
