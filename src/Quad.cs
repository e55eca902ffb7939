/*
 * A four-corner quad; Identity is the unit square at y = 0, corners in order around its edge.
 */
using UnityEngine;

public struct Quad {
    public Vector3 v1;
    public Vector3 v2;
    public Vector3 v3;
    public Vector3 v4;

    public static Quad Identity {
        get {
            Quad q = new Quad();
            q.v1 = new Vector3(0f, 0f, 0f);
            q.v2 = new Vector3(0f, 0f, 1f);
            q.v3 = new Vector3(1f, 0f, 1f);
            q.v4 = new Vector3(1f, 0f, 0f);
            return q;
        }
    }
}
