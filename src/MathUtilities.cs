using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public static class MathUtilities 
{
	private static Func<Vector3,float> df;
	private static Func<Vector3,float> dg;

	/// <summary>
	/// Returns the midpoint of the shortest segment between the lines r1 + s*e1 and r2 + t*e2. The
	/// parallel test and the formulas assume e1 and e2 are unit length.
	/// </summary>
	public static Vector3 GetLineIntersection(Vector3 r1, Vector3 e1, Vector3 r2, Vector3 e2)
	{
		float e1d = Vector3.Dot(e1, e2);
		// A squared dot near 1 means parallel or opposite directions, where both denominators
		// below approach zero.
		if(Mathf.Approximately(e1d*e1d, 1f))
		{
			// the lines are parallel
			return (r1 + r2)*.5f;
		}

		float e1r = Vector3.Dot(r2 - r1, e1);
		float e2r = Vector3.Dot(r2 - r1, e2);

		//formula to solve for s and t
		//get the lines that are closest to each other 
		float s = (e1r - e1d*e2r)/(1f - e1d*e1d);
		// Setting both derivatives of the squared distance to zero gives s - c*t = e1r and c*s - t
		// = e2r, with c = e1d. Solving that pair yields these forms.
		float t = (e2r - e1d*e1r)/(e1d*e1d - 1f);

		//f is the point on the first line closest to the second line
		Vector3 f = r1 + s*e1;
		//g is the point on the second line closest to the first line
		Vector3 g = r2 + t*e2;

		Debug.DrawLine(r1, r1*2f + e1*2f, Color.white);
		Debug.DrawLine(r2, r2*2f + e2*2f, Color.white);

		return (f+g)/2;
	}

	/// <summary>
	/// Picks the axis closer in direction to edge and flips it to point the same way. For edge
	/// (0,0,-3) with axes x and z, the result is -z.
	/// </summary>
	public static Vector3 FindDirectionForEdge(Vector3 edge, Vector3 eigenvector1, Vector3 eigenvector2)
	{
		float d1 = Vector3.Dot(edge.normalized, eigenvector1);
		float d2 = Vector3.Dot(edge.normalized, eigenvector2);
		if(Mathf.Abs(d1) > Mathf.Abs(d2))
			return eigenvector1 * (d1 < 0? -1: 1);
		else
			return eigenvector2 * (d2 < 0? -1: 1);
	}

	/// <summary>
	/// Works in the x/z plane only, and y is ignored. Edges are centred in place, so the caller's
	/// list is modified.
	/// </summary>
	public static void FindPrincipalComponents(List<Vector3> edges, out Vector3 eigenvector1, out Vector3 eigenvector2)
	{
		foreach(var edge in edges)
		{
			Debug.DrawLine(Vector3.zero, edge, Color.black);
		}
		//find the mean
		Vector3 mean = Vector3.zero;
		foreach(var edge in edges)
		{
			mean += edge;
		}
		// Needs at least two edges: the mean divides by the count and the sample covariance by
		// count - 1.
		mean = mean / edges.Count;

		for(int i = 0; i < edges.Count; i++)
		{
			edges[i] = edges[i] - mean;
		}

		// find covariance
		float[,] covMatrix = MathUtilities.CovarianceMatrix(edges.Select(e=>e.x).ToList(), edges.Select(e=>e.z).ToList());
		float[] eigenValues;
		float[,] eigenVectors;
		EigenDecomposition(covMatrix, out eigenValues, out eigenVectors);

		eigenvector1 = new Vector3(eigenVectors[0, 0], 0, eigenVectors[0, 1]).normalized;
		eigenvector2 = new Vector3(eigenVectors[1, 0], 0, eigenVectors[1, 1]).normalized;

		Debug.DrawLine(Vector3.zero, eigenvector1 * 50f, Color.white);
		Debug.DrawLine(Vector3.zero, eigenvector2 * 50f, Color.white);
	}

	/// <summary>
	/// Sample covariance, dividing by n - 1. For x = {1,2,3} and y = {2,4,6}, the sum of products
	/// is 4 and the result is 2.
	/// </summary>
	public static float Covariance(List<float> x, List<float> y)
	{
		if(x.Count != y.Count) throw new System.ArgumentException("covariance can only be calculated between same-length arrays");
		int cnt = x.Count;
		float meanX = 0f, meanY = 0f;
		float covariance = 0f;

		for(int i = 0; i < cnt;i++)
		{
			meanX+=x[i];
			meanY+=y[i]; 
		}
		meanX /= cnt; meanY/=cnt;

		for(int i = 0; i < cnt;i++)
			covariance += (x[i] - meanX)*(y[i] - meanY);
		covariance /= cnt-1;
		return covariance;
	}

	/// <summary>
	/// Symmetric: the diagonal holds the variances of x and y, and both off-diagonals hold their
	/// covariance.
	/// </summary>
	public static float[,] CovarianceMatrix(List<float> x, List<float> y)
	{
		if(x.Count != y.Count) throw new System.ArgumentException("covariance can only be calculated between same-length arrays");
	    float[,] covarianceMatrix = new float[2, 2];
	    covarianceMatrix[0, 0] = Covariance(x, x);
	    covarianceMatrix[0, 1] = Covariance(x, y);
	    covarianceMatrix[1, 0] = Covariance(y, x);
	    covarianceMatrix[1, 1] = Covariance(y, y);
	
	    return covarianceMatrix;
	}

	/// <summary>
	/// Closed form for a symmetric 2x2 matrix, and matrix[1,0] is not read. eigenvalue1 is the
	/// larger one: [[2,1],[1,2]] gives 3 and 1.
	/// </summary>
	public static void EigenDecomposition(float[,] matrix, out float[] eigenvalues, out float[,] eigenvectors)
	{
		float a = matrix[0, 0];
	    float b = matrix[0, 1];
	    float c = matrix[1, 1];
	    float discriminant = Mathf.Sqrt((a - c) * (a - c) + 4 * b * b);
	    float eigenvalue1 = (a + c) / 2 + discriminant / 2;
	    float eigenvalue2 = (a + c) / 2 - discriminant / 2;
	    
	    // (-b, a - λ) solves the first row of (A - λI)v = 0. For the example above this gives
	    // (-1,-1)/√2 and (-1,1)/√2. If b is 0 and λ equals a, the length is zero and the result is
	    // NaN.
	    float eigenvector1X = -b;
	    float eigenvector1Y = a - eigenvalue1;
	    
	    float eigenvector2X = -b;
	    float eigenvector2Y = a - eigenvalue2;
	    
	    float length1 = Mathf.Sqrt(eigenvector1X * eigenvector1X + eigenvector1Y * eigenvector1Y);
	    float length2 = Mathf.Sqrt(eigenvector2X * eigenvector2X + eigenvector2Y * eigenvector2Y);
	    
	    eigenvector1X /= length1;
	    eigenvector1Y /= length1;
	    eigenvector2X /= length2;
	    eigenvector2Y /= length2;
	    
	    eigenvalues = new float[2];
	    eigenvalues[0] = eigenvalue1;
	    eigenvalues[1] = eigenvalue2;
	
	    // One row per vector: [0,*] holds the first eigenvector's x and y, [1,*] the second's.
	    eigenvectors = new float[2, 2];
	    eigenvectors[0, 0] = eigenvector1X;
	    eigenvectors[0, 1] = eigenvector1Y;
	    eigenvectors[1, 0] = eigenvector2X;
	    eigenvectors[1, 1] = eigenvector2Y;
	}

	/// <summary>
	/// Projects a vector onto another vector.
	/// </summary>
	/// <param name="fromVector"> The vector to project from.</param>
	/// <param name="ontoVector"> The vector to project onto.</param>
	/// <returns> The projected vector.</returns>
	public static Vector3 ProjectOnto(Vector3 fromVector,  Vector3 ontoVector)
	{
	    //extract ontoVector's magnitude 
	    float ontoVectorMag = ontoVector.magnitude;
	 
	    //normalise ontoVector
	    Vector3 normOntoVector = ontoVector / ontoVectorMag;
	     
	    //calculate the cosine of the angle between the vectors
	    float cosine = Vector3.Dot(fromVector, normOntoVector);
	
	    //place projection in correct place by multiplying by normOntoVector
	    Vector3 result = cosine * normOntoVector;    
	    // Equals Dot(from, onto)/|onto|² times onto: (3,4,0) onto (2,0,0) gives (3,0,0). A zero
	    // ontoVector yields NaN.
	    return result;
	}
	
	/// <summary>
	/// Finds the closest point along a line.
	/// </summary>
	/// <param name="point"> Arbitrary point in space.</param>
	/// <param name="lineStart"> Start of line to be projected.</param>
	/// <param name="lineEnd"> End of line to be projected.</param>
	/// <returns> The point on the line that is closest to <i>point</i>.</returns>
	public static Vector3 NearestPointOnLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
	{
	    //get length of line
	    float lineLength = (lineEnd - lineStart).magnitude;
	
	    //calculate vector from lineStart to lineEnd
	    var normLineVect = (lineEnd - lineStart)/lineLength;
	    
	    //calculate vector from lineStart to point
	    var pointVect = lineStart - point;
	
	    //calculate scalar projection of pointVect onto normLineVect using dot product
	    float scalarProj = Vector3.Dot(pointVect, normLineVect);
	
	    //ensure projection lies on the vector
	    scalarProj = Mathf.Clamp(scalarProj, -lineLength, 0);
	    
	    //calculate vector projection
	    Vector3 vectProj = pointVect - scalarProj * normLineVect + point;
	
	    // pointVect runs from point to lineStart, so the projection is negated. Clamping to
	    // [-length, 0] keeps the result between the ends. Point (5,3,0) against (0,0,0)-(4,0,0)
	    // gives (4,0,0). Equal ends give NaN.
	    return vectProj;
	}
}
