/*
 * Exposes the scene camera's position and rotation as protobuf members 1 and 2, so saving reads
 * the live camera transform and loading writes back into it.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class CameraSettings {
    [ProtoMember(1)]
        public Vector3Wrapper Position {
        // Reads fall back to the first Camera found when none is tagged main, but the setter
        // always writes to Camera.main.
        get {
            Debug.Log("trying to access main camera: " + (Camera.main == null));
            if (Camera.main == null) {
                Camera c = Object.FindObjectOfType<Camera>();
                return c.transform.position;
            }
            return Camera.main.transform.position;
        }
        set {
            Camera.main.transform.position = value;
        }
    }

    [ProtoMember(2)]
    public QuaternionWrapper Rotation {
        get {
            if (Camera.main == null) {
                return Object.FindObjectOfType<Camera>().transform.rotation;
            }
            return Camera.main.transform.rotation;
        }
        set {
            Camera.main.transform.rotation = value;
        }
    }
}
