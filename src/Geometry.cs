/*
 * Tests points in 2D, inside a triangle by barycentric coordinates and inside a polygon by the
 * parity of ray crossings.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Geometry  
{
	/// <summary>
	/// uv holds the barycentric coordinates, P = A + u*(B-A) + v*(C-A); the edges count as inside.
	/// </summary>
	public static bool InTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P, out Vector2 uv)
	{
		Vector2 ab = B - A, ac = C - A, ap = P - A;
		float det = ab.x * ac.y - ab.y * ac.x;
		uv = Vector2.zero;
		// Collinear or repeated vertices give a zero determinant and count as outside.
		if (det == 0) return false;
		uv = new Vector2((ap.x * ac.y - ap.y * ac.x) / det, (ab.x * ap.y - ab.y * ap.x) / det);
		return uv.x >= 0 && uv.y >= 0 && uv.x + uv.y <= 1;
	}

	public static bool PointInPolygon(List<Vector2> polygon, Vector2 point)
	{
		int i, j, pc = polygon.Count;
		j = polygon.Count-1;
		float x = point.x, y = point.y;
		bool oddNodes = false;
		
		for (i=0; i < pc; i++) 
		{
			Vector2 polyI = polygon[i];
			Vector2 polyJ = polygon[j];

			// An edge counts only if it straddles the horizontal line through the point; one end
			// is strictly below and the other at or above, so a shared vertex is counted once.
			if ((polyI.y < y && polyJ.y >= y
			  || polyJ.y < y && polyI.y >= y)) 
			{
				float next = polyI.x + (y - polyI.y) / (polyJ.y - polyI.y) * (polyJ.x - polyI.x);
				oddNodes ^= next < x;
		  	}
			j=i; 
		}

		return oddNodes;
	}
}
