/*
 * Collects the vertex, triangle and UV lists of one mesh piece and, on GenerateMesh, copies them
 * into a Unity mesh on a lazily created MeshHolder object with the piece's material and parent.
 * Clear empties the lists and destroys that object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmallMesh : Object {
	Transform mParent;
    public List<Vector3> vertices = new List<Vector3>();
    public List<int> triangles = new List<int>();
    public List<Vector2> uvs = new List<Vector2>();

    public Material material;
    
    MeshFilter meshFilter;
    
    public void Clear() {
    	vertices.Clear();
    	triangles.Clear();
    	uvs.Clear();
    	if (meshFilter != null) {
	    	// Destroyed objects compare equal to null in Unity, so the next GenerateMesh makes a
	    	// new holder.
	    	DestroyImmediate(meshFilter.mesh);
	    	DestroyImmediate(meshFilter.gameObject);
	    }
    }
    
    public Transform parent {
    	set {
    		mParent = value;
    		if (meshFilter != null) {
    			meshFilter.transform.parent = mParent;
    		}
    	}
    	get {
    		return mParent;
    	}
    }
    
    void GenerateMeshFilter() {
       	GameObject mh = new GameObject("MeshHolder");
		mh.hideFlags = HideFlags.DontSave;
        meshFilter = mh.AddComponent<MeshFilter>();
        mh.AddComponent<MeshRenderer>();

		meshFilter.renderer.material = material;

		meshFilter.transform.parent = parent;
    }
    
    public void GenerateMesh(bool optimize) {
   		if (meshFilter == null) {
   			GenerateMeshFilter();
   		}
        
		Mesh msh = meshFilter.mesh;
		// Vertices go in before triangles because Unity checks triangle indices against the
		// current vertex count.
		msh.vertices = vertices.ToArray();
		msh.triangles = triangles.ToArray();
		msh.uv = uvs.ToArray();
		
		if (optimize) msh.Optimize();
		
		
   		if (meshFilter == null) {
   			GenerateMeshFilter();
   		}
		meshFilter.sharedMesh = msh;
    }
    
    public void GenerateMesh(bool optimize, Transform parent) {
    	GenerateMesh(optimize);
    	meshFilter.transform.parent = parent;
    }
}
