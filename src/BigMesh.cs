/*
 * Splits one growing set of vertices, triangles and UVs across several SmallMesh pieces so no
 * piece grows far past 60000 vertices. Callers write into the current piece's lists, call Check to
 * roll over to a new piece, then call GenerateMeshes to build every piece. Material and parent set
 * here are copied to the pieces that already exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigMesh {
	
	private const int MAXVERTICES = 60000;
	private const int MAXTRIANGLES = 30000;
	
	private Material _material;
	
	private SmallMesh current;
	
	private Transform mParent;
	List<SmallMesh> submeshes = new List<SmallMesh>();

	public BigMesh() {
		AddSubmesh();
	}
	
	public Material material {
		get {
			return _material;
		}
		set {
			_material = value;
			foreach (SmallMesh m in submeshes) {
				m.material = _material;
			}
		}
	}
	
	public List<Vector3> vertices {
		get {return current.vertices;}
	}

	public List<int> triangles {
		get {return current.triangles;}
	}

	public List<Vector2> uvs {
		get {return current.uvs;}
	}
	
	/// <summary>
	/// Callers add vertices after this check, so a piece can end slightly above the limit; IFS adds
	/// 4 per check, so a piece tops out at 60004.
	/// </summary>
	public void Check() {
		if (current.vertices.Count > MAXVERTICES) {
			AddSubmesh();
		}
	}
	
	public Transform parent {
		set {
			mParent = value;
			foreach (SmallMesh s in submeshes) {
				s.parent = mParent;
			}
		}
		get {
			return mParent;
		}
	}
	
	void AddSubmesh() {
		current = new SmallMesh();
		current.material = material;
		submeshes.Add(current);
	}
	
	public void Clear() {
		foreach (SmallMesh m in submeshes) {
			m.Clear();
		}
		submeshes.Clear();
		AddSubmesh();
	}
	
	public int SubmeshCount {
		get {
			return submeshes.Count;
		}
	}
	
	public SmallMesh this [int index] {
		get {
			return submeshes[index];
		}
	}
	

	public void GenerateMeshes(bool optimize) {
		foreach (SmallMesh m in submeshes) {
			m.GenerateMesh(optimize);
		}
	}
}
