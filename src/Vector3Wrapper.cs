/*
 * Holds a Vector3's three components as protobuf fields 1 to 3; the implicit conversions let
 * Vector3 values serialize through this class.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class Vector3Wrapper {
	[ProtoMember(1)]
	public float x;
	[ProtoMember(2)]
	public float y;
	[ProtoMember(3)]
	public float z;

	public static implicit operator Vector3Wrapper(Vector3 v) {
		Vector3Wrapper w = new Vector3Wrapper();
		w.x = v.x;
		w.y = v.y;
		w.z = v.z;
		return w;
	}

	public static implicit operator Vector3(Vector3Wrapper w) {
		return new Vector3(w.x, w.y, w.z);
	}
}
