/*
 * Holds one finger's id and world position. Every write to the position, including the one in the
 * constructor, sets wasSet, which the update code clears to find touches that are no longer
 * reported.
 */
using UnityEngine;

public class Touch3D
{

    public int fingerId;
    Vector3 _position;
    public bool wasSet;

    public Touch3D(Vector3 position, int fingerId)
    {
        this.position = position;
        this.fingerId = fingerId;
        this.wasSet = true;
    }

    public Vector3 position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
            wasSet = true;
        }
    }

    public override string ToString()
    {
        return string.Format("[Touch3D: position={0}, wasSet={1}]", position, wasSet);
    }
}
