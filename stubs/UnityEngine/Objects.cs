// Stand-in of the Unity engine's object model: objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

[Flags]
public enum HideFlags { DontSave = 4, HideAndDontSave = 13 }
public enum Space { World = 0, Self = 1 }
public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
public enum PrimitiveType { Cube = 3 }

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute {}
[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute {}
[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) {} }

public class Object {
	internal bool destroyed;
	string m_Name = "";

	public virtual string name { get { return m_Name; } set { m_Name = value; } }
	public HideFlags hideFlags { get; set; }

	public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

	/// <summary>
	/// A destroyed object equals null, as in the engine.
	/// </summary>
	public static bool operator ==(Object a, Object b) {
		bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
		if (an || bn) return an && bn;
		return ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) { return !(a == b); }

	public static Object Instantiate(Object original) { return Scene.Instantiate(original); }
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		return Scene.Instantiate(original, position, rotation);
	}
	public static void Destroy(Object obj) { if (obj) Scene.toDestroy.Add(obj); }
	public static void DestroyImmediate(Object obj) { if (obj) Scene.DestroyNow(obj); }

	public static Object FindObjectOfType(Type type) {
		Object[] all = FindObjectsOfType(type);
		return all.Length > 0 ? all[0] : null;
	}
	public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	/// <summary>
	/// Active scene objects only; the array has the element type asked for.
	/// </summary>
	public static Object[] FindObjectsOfType(Type type) {
		List<Object> found = new List<Object>();
		foreach (GameObject go in Scene.objects.ToArray())
			if (!go.isAsset && go.activeInHierarchy)
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
		Array result = Array.CreateInstance(type, found.Count);
		for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
		return (Object[])result;
	}

	internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	/// <summary>
	/// The type part is the short class name in this stub, as in "Cube (GameObject)", while Unity
	/// prints the full name with its namespace, as in "Cube (UnityEngine.GameObject)".
	/// </summary>
	public override string ToString() { return name + " (" + GetType().Name + ")"; }
}

public sealed class GameObject : Object {
	internal List<Component> components = new List<Component>();
	internal bool isAsset;
	internal bool m_Active = true;
	Transform m_Transform;

	/// <summary>
	/// Any string can be set as a tag in this stub, while Unity throws when the tag is not defined
	/// in its tag list.
	/// </summary>
	public string tag = "Untagged";

	public GameObject(string name) {
		this.name = name;
		m_Transform = new Transform();
		m_Transform.m_GameObject = this;
		components.Add(m_Transform);
		Scene.objects.Add(this);
	}

	public Transform transform { get { return m_Transform; } }
	public GameObject gameObject { get { return this; } }
	public bool activeSelf { get { return m_Active; } }
	public bool activeInHierarchy {
		get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
	}
	public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

	public void SetActive(bool value) {
		Dictionary<GameObject, bool> before = Scene.ActiveStates(m_Transform);
		m_Active = value;
		Scene.ApplyActivation(before);
	}

	public void SetActiveRecursively(bool value) {
		Dictionary<GameObject, bool> before = Scene.ActiveStates(m_Transform);
		foreach (GameObject go in before.Keys) go.m_Active = value;
		Scene.ApplyActivation(before);
	}

	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
	public Component AddComponent(Type type) {
		Component c = Scene.CreateComponent(this, type);
		if (activeInHierarchy) Scene.Activate(c);
		return c;
	}

	public Component GetComponent(Type type) {
		foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
		return null;
	}
	public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

	/// <summary>
	/// Depth first, this object included, active objects only.
	/// </summary>
	public T GetComponentInChildren<T>() where T : Component {
		if (!activeInHierarchy) return null;
		T c = GetComponent<T>();
		if (c != null) return c;
		for (int i = 0; i < m_Transform.childCount; i++) {
			c = m_Transform.GetChild(i).gameObject.GetComponentInChildren<T>();
			if (c != null) return c;
		}
		return null;
	}

	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public Collider collider { get { return GetComponent<Collider>(); } }
	public Camera camera { get { return GetComponent<Camera>(); } }

	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		if (!Scene.Send(this, methodName, value, false) && options == SendMessageOptions.RequireReceiver)
			Debug.LogError("SendMessage " + methodName + " has no receiver!");
	}
	public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

	public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		if (!Scene.Send(this, methodName, parameter, true) && options == SendMessageOptions.RequireReceiver)
			Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
	}
	public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

	/// <summary>
	/// A tag that is not defined gives an empty array in this stub, while Unity throws.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag) {
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject go in Scene.objects)
			if (!go.isAsset && go.tag == tag && go.activeInHierarchy) found.Add(go);
		return found.ToArray();
	}

	public static GameObject CreatePrimitive(PrimitiveType type) {
		GameObject go = new GameObject(type.ToString());
		// The cube mesh in this stub holds only the eight corner vertices and no triangles or UVs,
		// while Unity's primitive cube is a full mesh.
		go.AddComponent<MeshFilter>().sharedMesh = Mesh.Cube();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material("Diffuse");
		go.AddComponent<BoxCollider>();
		return go;
	}
}

public class Component : Object {
	internal GameObject m_GameObject;

	public GameObject gameObject { get { return m_GameObject; } }
	public Transform transform { get { return m_GameObject.transform; } }
	public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
	public Renderer renderer { get { return m_GameObject.renderer; } }
	public Collider collider { get { return m_GameObject.collider; } }
	public Camera camera { get { return m_GameObject.camera; } }

	public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
	public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }

	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		m_GameObject.SendMessage(methodName, value, options);
	}
	public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
}

public class Behaviour : Component {
	[SerializeField] bool m_Enabled = true;

	public bool enabled {
		get { return m_Enabled; }
		set {
			if (m_Enabled == value) return;
			m_Enabled = value;
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null && gameObject.activeInHierarchy && Scene.Live(gameObject))
				Scene.Send(mb, value ? "OnEnable" : "OnDisable", null);
		}
	}
}

public class MonoBehaviour : Behaviour {
	internal bool awoken, started;

	public bool useGUILayout { get; set; }

	public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
	public void StopAllCoroutines() { Scene.StopCoroutines(this); }
	public static void print(object message) { Debug.Log(message); }
}

public class YieldInstruction {}

public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
	internal object waitFor;
	internal float resumeAt;
	internal int stepFrame;
	internal bool done;
}

public sealed class WaitForSeconds : YieldInstruction {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction {}

public class Transform : Component {
	Vector3 m_LocalPosition;
	Quaternion m_LocalRotation = Quaternion.identity;
	Vector3 m_LocalScale = Vector3.one;
	Transform m_Parent;
	internal List<Transform> children = new List<Transform>();

	public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
	public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
	public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

	public Matrix4x4 localToWorldMatrix {
		get {
			Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
			return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
		}
	}
	public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

	public Vector3 position {
		get { return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
		set { m_LocalPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
	}
	public Quaternion rotation {
		get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
		set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
	}
	public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

	/// <summary>
	/// The lengths of the world matrix's axes, so a child turned under a stretched parent takes the
	/// stretch along the axis it lies on.
	/// </summary>
	public Vector3 lossyScale {
		get {
			Matrix4x4 m = localToWorldMatrix;
			return new Vector3(new Vector3(m.m00, m.m10, m.m20).magnitude, new Vector3(m.m01, m.m11, m.m21).magnitude,
				new Vector3(m.m02, m.m12, m.m22).magnitude);
		}
	}

	/// <summary>
	/// Keeps the world position, rotation and (as far as it can) scale, as the engine does.
	/// </summary>
	public Transform parent {
		get { return m_Parent; }
		set {
			if (value == m_Parent) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			Dictionary<GameObject, bool> before = Scene.ActiveStates(this);
			SetParentRaw(value);
			position = p;
			rotation = r;
			Vector3 ps = value == null ? Vector3.one : value.lossyScale;
			m_LocalScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			Scene.ApplyActivation(before);
		}
	}

	internal void SetParentRaw(Transform value) {
		if (m_Parent != null) m_Parent.children.Remove(this);
		m_Parent = value;
		if (value != null) value.children.Add(this);
	}

	public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
	public int childCount { get { return children.Count; } }
	public Transform GetChild(int index) { return children[index]; }
	public bool IsChildOf(Transform parent) {
		for (Transform t = this; t != null; t = t.m_Parent) if (t == parent) return true;
		return false;
	}

	public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
		position += relativeTo == Space.World ? translation : rotation * translation;
	}
	public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self) {
		Quaternion q = Quaternion.Euler(eulerAngles);
		rotation = relativeTo == Space.World ? q * rotation : rotation * q;
	}
	public void RotateAround(Vector3 point, Vector3 axis, float angle) {
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		position = point + q * (position - point);
		rotation = q * rotation;
	}
}
}
