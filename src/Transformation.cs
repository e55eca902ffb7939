using UnityEngine;
using ProtoBuf;

/// <summary>
/// The affine map of the plane y = 0: (x, z) goes to (a*x + b*z + e, c*x + d*z + f).
/// </summary>
[ProtoContract]
public class Transformation {
	[ProtoMember(1)]
	public float a;
	[ProtoMember(2)]
	public float b;
	[ProtoMember(3)]
	public float c;
	[ProtoMember(4)]
	public float d;
	[ProtoMember(5)]
	public float e;
	[ProtoMember(6)]
	public float f;
	[ProtoMember(10)]
	public bool useStandardCalculation;

	public Vector2 ApplyToPoint(Vector2 p) {
		return new Vector2(a*p.x + b*p.y + e, c*p.x + d*p.y + f);
	}

	Vector3 Apply(Vector3 v) {
		Vector2 p = ApplyToPoint(new Vector2(v.x, v.z));
		return new Vector3(p.x, v.y, p.y);
	}

	public void TransformQuad(ref Quad q) {
		q.v1 = Apply(q.v1);
		q.v2 = Apply(q.v2);
		q.v3 = Apply(q.v3);
		q.v4 = Apply(q.v4);
	}

	/// <summary>
	/// The four edges of the image of the unit square, inside the GL.LINES the caller began.
	/// </summary>
	public void DrawLines() {
		Quad q = Quad.Identity;
		TransformQuad(ref q);
		GL.Vertex(q.v1);
		GL.Vertex(q.v2);
		GL.Vertex(q.v2);
		GL.Vertex(q.v3);
		GL.Vertex(q.v3);
		GL.Vertex(q.v4);
		GL.Vertex(q.v4);
		GL.Vertex(q.v1);
	}
}
