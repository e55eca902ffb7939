using UnityEngine;

/// <summary>
/// Sits on the child of a control; the touch solver moves, turns and scales the control's root, and
/// the same change is applied to the transformation.
/// </summary>
public class TransformationHolder : MonoBehaviour {
	public Transformation transformation;
	Matrix4x4 last;

	public static TransformationHolder CreateFromTransformation(Transformation t) {
		GameObject control = new GameObject("Transformation");
		control.tag = "Control";
		SolveableParallelogram solveable = control.AddComponent<SolveableParallelogram>();
		solveable.isInfinite = true;
		solveable.doPlaneCast = true;
		control.AddComponent<TransformationMenu>();
		GameObject child = new GameObject("TransformationHolder");
		child.transform.parent = control.transform;
		TransformationHolder holder = child.AddComponent<TransformationHolder>();
		holder.transformation = t;
		return holder;
	}

	void Awake() {
		last = transform.localToWorldMatrix;
	}

	/// <summary>
	/// Runs before IFSHolder.LateUpdate, so the fractal is rebuilt in the same frame.
	/// </summary>
	void Update() {
		Matrix4x4 m = transform.localToWorldMatrix;
		if (m == last) return;
		// The change since the last frame, taken in the x/z plane, goes before the map.
		Matrix4x4 change = m * last.inverse;
		Transformation t = transformation;
		float a = change.m00*t.a + change.m02*t.c, b = change.m00*t.b + change.m02*t.d;
		float c = change.m20*t.a + change.m22*t.c, d = change.m20*t.b + change.m22*t.d;
		float e = change.m00*t.e + change.m02*t.f + change.m03, f = change.m20*t.e + change.m22*t.f + change.m23;
		t.a = a;
		t.b = b;
		t.c = c;
		t.d = d;
		t.e = e;
		t.f = f;
		last = m;
		IFSHolder.NoUpdate = false;
	}
}
