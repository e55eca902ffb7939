/*
 * Describes a rotated, scaled box around the object and maps unit-cube points into it; bounds is
 * built once in Awake from position and size, ignores rotation and is not updated later.
 */
using UnityEngine;

public class AreaHelper : MonoBehaviour 
{
	public Vector3 size;
	
	public Bounds bounds;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, size);	
		Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
	}

	void Awake()
	{
		bounds = new Bounds(transform.position, size);
	}

	public Vector3 GetRandomPosition()
	{
		// Components in [-0.5, 0.5] span the unit cube that the TRS matrix stretches to size.
		Vector3 v = new Vector3(Random.value-0.5f, Random.value-0.5f, Random.value-0.5f);
		
		return Matrix4x4.TRS(transform.position, transform.rotation, size).MultiplyPoint(v);
	}
	public Vector3 GetPosition(Vector3 value)
	{
		return Matrix4x4.TRS(transform.position, transform.rotation, size).MultiplyPoint(value);
	}
	
	public bool Contains(Bounds b) 
	{
		return bounds.Intersects(b);
	}
}
