// Stand-in of the Unity engine's player loop: the scene's objects, the messages it sends them,
// coroutines, cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

internal static class Scene {
	internal static List<GameObject> objects = new List<GameObject>();
	internal static List<Object> toDestroy = new List<Object>();
	internal static List<Coroutine> coroutines = new List<Coroutine>();
	internal static bool loading;

	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

	/// <summary>
	/// Messages reach scene objects only, and none while the host is still building the scene.
	/// </summary>
	internal static bool Live(GameObject go) { return !loading && !go.isAsset && !go.destroyed; }

	internal static List<MonoBehaviour> Behaviours() {
		List<MonoBehaviour> list = new List<MonoBehaviour>();
		foreach (GameObject go in objects.ToArray())
			if (Live(go) && go.activeInHierarchy)
				foreach (Component c in go.components)
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
		return list;
	}

	static MethodInfo[] Find(Type type, string name) {
		Dictionary<string, MethodInfo[]> byName;
		if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
		MethodInfo[] found;
		if (!byName.TryGetValue(name, out found)) {
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Members))
					if (m.Name == name && m.GetParameters().Length <= 1) list.Add(m);
			byName[name] = found = list.ToArray();
		}
		return found;
	}

	/// <summary>
	/// Calls the method by name, private ones too; a result that is an IEnumerator runs as a
	/// coroutine. An exception is logged and the frame goes on, as in the engine.
	/// </summary>
	internal static bool Send(MonoBehaviour mb, string name, object arg, bool hasArg = false) {
		MethodInfo pick = null;
		foreach (MethodInfo m in Find(mb.GetType(), name)) {
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && hasArg && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
			if (pick == null || ps.Length == 0) pick = m;
		}
		if (pick == null) return false;
		object[] args = null;
		if (pick.GetParameters().Length == 1) {
			Type pt = pick.GetParameters()[0].ParameterType;
			args = new object[] { arg != null || !pt.IsValueType ? arg : Activator.CreateInstance(pt) };
		}
		try {
			IEnumerator routine = pick.Invoke(mb, args) as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine);
		} catch (TargetInvocationException e) {
			LogException(e.InnerException);
		}
		return true;
	}

	internal static bool Send(GameObject go, string name, object arg, bool broadcast) {
		bool received = false;
		if (!Live(go) || !go.activeInHierarchy) return false;
		foreach (Component c in go.components.ToArray())
			if (c is MonoBehaviour && !c.destroyed) received |= Send((MonoBehaviour)c, name, arg, true);
		if (broadcast)
			foreach (Transform child in go.transform.children.ToArray())
				received |= Send(child.gameObject, name, arg, true);
		return received;
	}

	static void LogException(Exception e) {
		string[] trace = (e.StackTrace ?? "").Split('\n');
		// Only the exception's type, its message and the first line of its stack trace are logged
		// here, whereas Unity logs the full stack trace.
		Debug.LogError(e.GetType().Name + ": " + e.Message + (trace.Length > 0 ? "\n" + trace[0].Trim() : ""));
	}

	internal static void Activate(Component c) {
		MonoBehaviour mb = c as MonoBehaviour;
		if (mb == null || !Live(c.gameObject)) return;
		if (!mb.awoken) {
			mb.awoken = true;
			Send(mb, "Awake", null);
		}
		if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable", null);
	}

	internal static Dictionary<GameObject, bool> ActiveStates(Transform root) {
		Dictionary<GameObject, bool> states = new Dictionary<GameObject, bool>();
		Collect(root, states);
		return states;
	}
	static void Collect(Transform t, Dictionary<GameObject, bool> states) {
		states[t.gameObject] = t.gameObject.activeInHierarchy;
		foreach (Transform child in t.children) Collect(child, states);
	}

	/// <summary>
	/// Awake and OnEnable for what became active, OnDisable for what became inactive.
	/// </summary>
	internal static void ApplyActivation(Dictionary<GameObject, bool> before) {
		foreach (KeyValuePair<GameObject, bool> entry in before) {
			GameObject go = entry.Key;
			bool now = go.activeInHierarchy;
			if (now == entry.Value || !Live(go)) continue;
			foreach (Component c in go.components.ToArray()) {
				if (now) Activate(c);
				else if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) Send((MonoBehaviour)c, "OnDisable", null);
			}
		}
	}

	internal static void AwakeAll() {
		foreach (GameObject go in objects.ToArray())
			if (Live(go) && go.activeInHierarchy)
				foreach (Component c in go.components.ToArray()) Activate(c);
	}

	internal static Component CreateComponent(GameObject go, Type type) {
		Component c = (Component)Activator.CreateInstance(type, true);
		c.m_GameObject = go;
		FillEmpty(c, 0);
		go.components.Add(c);
		return c;
	}

	#region serialized fields
	static IEnumerable<FieldInfo> SerializedFields(Type type) {
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Members))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
					&& !f.IsLiteral && Serializable(f.FieldType))
					yield return f;
	}

	static bool Serializable(Type t) {
		if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
		if (t.IsArray) return Serializable(t.GetElementType());
		if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
		if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
		// Here any value type from outside the core library counts as serializable, whereas Unity
		// also needs [Serializable] on a custom struct, apart from its own types such as Vector3.
		return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
	}

	/// <summary>
	/// The engine's serializer leaves no serialized string, array, list or plain class empty.
	/// </summary>
	static void FillEmpty(object target, int depth) {
		if (depth > 5) return;
		foreach (FieldInfo f in SerializedFields(target.GetType())) {
			Type t = f.FieldType;
			if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
			object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
			if (!t.IsArray && !t.IsGenericType && t != typeof(string)) FillEmpty(v, depth + 1);
			f.SetValue(target, v);
		}
	}

	static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
		foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
	}

	static object CopyValue(object v, Dictionary<Object, Object> map) {
		if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
		Object o = v as Object;
		if (o != null) {
			Object mapped;
			return map.TryGetValue(o, out mapped) ? mapped : o;
		}
		Array a = v as Array;
		if (a != null) {
			Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
			for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
			return copy;
		}
		IList list = v as IList;
		if (list != null) {
			IList copy = (IList)Activator.CreateInstance(v.GetType());
			foreach (object item in list) copy.Add(CopyValue(item, map));
			return copy;
		}
		object clone = Activator.CreateInstance(v.GetType(), true);
		CopyFields(v, clone, map);
		return clone;
	}
	#endregion

	#region instantiate and destroy
	internal static Object Instantiate(Object original) {
		if (original is GameObject || original is Component) {
			GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			return Instantiate(original, src.transform.position, src.transform.rotation);
		}
		Object copy = original.ShallowCopy();
		copy.destroyed = false;
		return copy;
	}

	/// <summary>
	/// Clones the object's tree with its components and their serialized fields; references into the
	/// tree point at the copy. Awake and OnEnable come once the whole copy stands.
	/// </summary>
	internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		if (!(original is GameObject || original is Component)) return Instantiate(original);
		GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
		Dictionary<Object, Object> map = new Dictionary<Object, Object>();
		List<Component> sources = new List<Component>();
		GameObject copy = Clone(src, null, map, sources);
		copy.name = src.name + "(Clone)";
		foreach (Component c in sources) CopyFields(c, map[c], map);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		ApplyActivation(ActiveStatesInactive(copy.transform));
		return map[original];
	}

	static Dictionary<GameObject, bool> ActiveStatesInactive(Transform root) {
		Dictionary<GameObject, bool> states = ActiveStates(root);
		foreach (GameObject go in new List<GameObject>(states.Keys)) states[go] = false;
		return states;
	}

	static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources) {
		GameObject go = new GameObject(src.name);
		go.tag = src.tag;
		go.m_Active = src.m_Active;
		Transform st = src.transform, t = go.transform;
		t.SetParentRaw(parent);
		t.localPosition = st.localPosition;
		t.localRotation = st.localRotation;
		t.localScale = st.localScale;
		map[src] = go;
		map[st] = t;
		foreach (Component c in src.components) {
			if (c is Transform) continue;
			map[c] = CreateComponent(go, c.GetType());
			sources.Add(c);
		}
		foreach (Transform child in st.children) Clone(child.gameObject, t, map, sources);
		return go;
	}

	internal static void DestroyNow(Object obj) {
		if (obj.destroyed) return;
		GameObject go = obj as GameObject;
		Component c = obj as Component;
		if (c is Transform) go = c.gameObject;
		if (go != null) {
			if (go.activeInHierarchy) {
				Dictionary<GameObject, bool> before = ActiveStates(go.transform);
				go.m_Active = false;
				ApplyActivation(before);
			}
			foreach (GameObject g in ActiveStates(go.transform).Keys) {
				foreach (Component k in g.components.ToArray()) Finish(k);
				g.destroyed = true;
				objects.Remove(g);
			}
			go.transform.SetParentRaw(null);
		} else if (c != null) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.enabled && c.gameObject.activeInHierarchy && Live(c.gameObject)) Send(mb, "OnDisable", null);
			Finish(c);
			c.gameObject.components.Remove(c);
		}
		obj.destroyed = true;
	}

	static void Finish(Component c) {
		MonoBehaviour mb = c as MonoBehaviour;
		if (mb != null && mb.awoken && Live(c.gameObject)) Send(mb, "OnDestroy", null);
		c.destroyed = true;
	}

	internal static void DestroyPending() {
		while (toDestroy.Count > 0) {
			Object[] now = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object o in now) DestroyNow(o);
		}
	}
	#endregion

	#region coroutines
	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
		Coroutine co = new Coroutine();
		co.owner = owner;
		co.stack.Push(routine);
		coroutines.Add(co);
		Step(co);
		return co;
	}

	internal static void StopCoroutines(MonoBehaviour owner) {
		foreach (Coroutine co in coroutines.ToArray()) {
			if (co.owner != owner) continue;
			co.done = true;
			coroutines.Remove(co);
		}
	}

	/// <summary>
	/// Runs the routine to its next yield; a yielded IEnumerator runs nested, in its place.
	/// </summary>
	static void Step(Coroutine co) {
		co.stepFrame = Time.frameCount;
		co.waitFor = null;
		while (co.stack.Count > 0) {
			IEnumerator top = co.stack.Peek();
			bool more;
			try {
				more = top.MoveNext();
			} catch (Exception e) {
				LogException(e);
				co.stack.Clear();
				break;
			}
			if (!more) {
				co.stack.Pop();
				continue;
			}
			object current = top.Current;
			if (current is IEnumerator) {
				co.stack.Push((IEnumerator)current);
				continue;
			}
			co.waitFor = current;
			if (current is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
			return;
		}
		co.done = true;
		coroutines.Remove(co);
		// What waits for this one goes on at once, as in the engine.
		foreach (Coroutine waiting in coroutines.ToArray())
			if (waiting.waitFor == co && !waiting.done) Step(waiting);
	}

	/// <summary>
	/// Resumes what waits for the given point of the frame: after Update (null, seconds, a WWW,
	/// another coroutine) or at its end.
	/// </summary>
	internal static void ResumeCoroutines(bool endOfFrame) {
		foreach (Coroutine co in coroutines.ToArray()) {
			if (co.done) continue;
			if (co.owner == null || !co.owner.gameObject.activeInHierarchy) {
				co.done = true;
				coroutines.Remove(co);
				continue;
			}
			object w = co.waitFor;
			bool ready;
			if (w is WaitForEndOfFrame) ready = endOfFrame;
			else if (endOfFrame) ready = false;
			else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt;
			else if (w is WWW) ready = ((WWW)w).Wait();
			else if (w is Coroutine) ready = ((Coroutine)w).done;
			else ready = co.stepFrame < Time.frameCount;
			if (ready) Step(co);
		}
	}
	#endregion
}
}
