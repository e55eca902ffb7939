/*
 * Each frame moves tester to where the mouse ray meets the y=0 plane and colors it red inside or
 * green outside the polygon formed, in x/z, by the objects tagged GameController, in the order
 * they were found.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeometryTest : MonoBehaviour 
{
	public Transform tester;
	public Transform[] objs;

	void Start()
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("GameController");
		objs = new Transform[gos.Length];
		int i=0;
		foreach(var go in gos)
		{
			objs[i++] = go.transform;
		}
	}

	void Update () 
	{
		Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
		Plane p = new Plane(Vector3.up, Vector3.zero);
		float d = 0;
		if(p.Raycast(r, out d))
		{
			tester.transform.position = r.GetPoint(d);
		}

		List<Vector2> polygon = new List<Vector2>();
		foreach(var trans in objs)
		{
			polygon.Add(new Vector2(trans.position.x, trans.position.z));
		}

		bool inV = Geometry.PointInPolygon(polygon, new Vector2(tester.position.x, tester.position.z));
		tester.renderer.material.color = inV ? Color.red : Color.green;
	}

	void OnDrawGizmos()
	{
		// Starting j at the last index closes the outline with a segment back to the first object.
		int j = objs.Length - 1;
		for(int i = 0; i < objs.Length; i++)
		{
			Gizmos.DrawLine(objs[i].transform.position, objs[j].transform.position);
			j = i;
		}
	}
}
