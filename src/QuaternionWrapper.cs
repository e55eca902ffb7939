/*
 * Carries a Quaternion's four components as protobuf fields 1 to 4; the implicit conversions let
 * Quaternion values go straight into and out of serialized data.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class QuaternionWrapper {
	[ProtoMember(1)]
	public float x;
	[ProtoMember(2)]
	public float y;
	[ProtoMember(3)]
	public float z;
	[ProtoMember(4)]
	public float w;

	public static implicit operator QuaternionWrapper(Quaternion q) {
		QuaternionWrapper w = new QuaternionWrapper();
		w.x = q.x;
		w.y = q.y;
		w.z = q.z;
		w.w = q.w;
		return w;
	}

	public static implicit operator Quaternion(QuaternionWrapper w) {
		return new Quaternion(w.x, w.y, w.z, w.w);
	}
}
