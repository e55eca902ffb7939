/*
 * Builds the mesh of an iterated function system. Starting from a unit quad, every transformation
 * is applied recursively down to maxLevels, and each resulting quad within bounds becomes two
 * triangles in a BigMesh. The generation method type chooses fixed corner UVs or random font glyph
 * UVs.
 */
using UnityEngine;
using System.Collections.Generic;

using ProtoBuf;

[ProtoContract]
public class IFS {

	#region serialize

	[ProtoMember(1)]
	public List<Transformation> transformations = new List<Transformation>();

	[ProtoMember(2)]
	public int maxLevels = 8;

	GenerationMethod _generationMethod = new GenerationMethod();
	string generationMethodPath = "abstracts/R#0001";

	public GenerationMethod generationMethod {
		get {return _generationMethod;}
	}
	[ProtoMember(10)]
	public string GenerationMethodPath {
		get {return generationMethodPath;}
		set {generationMethodPath = value;}
	}

	void OnChangeHandler(GenerationMethod method) {
		if (OnGenerationMethodChange != null)
			OnGenerationMethodChange(_generationMethod);
	}
	#endregion

	public delegate void GenerationMethodChangeHandler(GenerationMethod method);
	public GenerationMethodChangeHandler OnGenerationMethodChange;
	
	Quad current;
	
	public readonly BigMesh mesh = new BigMesh();
    
	float treshold = 5000.0f;
	float _treshold = -5000.0f;


	GenerationMethodType generationMode;

	public IFS() {
		_generationMethod.OnChange += OnChangeHandler;
	}

	private static readonly Vector2 BLUV = new Vector2(0f, 0f);
	private static readonly Vector2 BRUV = new Vector2(0f, 1f);
	private static readonly Vector2 TRUV = new Vector2(1f, 1f);
	private static readonly Vector2 TLUV = new Vector2(1f, 0f);
	
	List<Vector3> vertices;
	List<int> triangles;
	List<Vector2> uvs;

	public void CreateMesh(bool optimize) {		
		current = Quad.Identity;
		mesh.Clear();
		
		generationMode = generationMethod.Type;
		
		CreateLevel(maxLevels);
		mesh.GenerateMeshes(optimize);
	}

	bool OutOfBounds(Quad q) {
		return VertexOutOfBounds(q.v1)||VertexOutOfBounds(q.v2)||VertexOutOfBounds(q.v3)||VertexOutOfBounds(q.v4);
	}
	
	bool VertexOutOfBounds(Vector3 v) {
		return v.x > treshold || v.y > treshold || v.z > treshold ||
		v.x < _treshold || v.y < _treshold || v.z < _treshold;
	}
	
	
	/// <summary>
	/// Each call applies every transformation to the quad its caller left, so transforms compose
	/// down the tree; n transformations at depth numLevel give n + n² + … + n^(numLevel+1) quads,
	/// e.g. 2 at depth 2 give 2 + 4 + 8 = 14.
	/// </summary>
	void CreateLevel(int numLevel) {
		if (numLevel < 0) return;
		
		for (int i=0; i < transformations.Count; i++) {
			Quad c = current;
			// Check may start a new submesh, so the list references are re-read right after it.
			mesh.Check();
			vertices = mesh.vertices;
			triangles = mesh.triangles;
			uvs = mesh.uvs;
			
			transformations[i].TransformQuad(ref current);
			int startIndex = vertices.Count;
			
			// Quads with any coordinate beyond ±5000 are skipped, but their descendants are still
			// generated and tested.
			if (!OutOfBounds(current)) {				
				vertices.Add(current.v1);
				vertices.Add(current.v2);
				vertices.Add(current.v3);
				vertices.Add(current.v4);
	
				switch (generationMode) {
				case GenerationMethodType.Quad:
					uvs.Add(BLUV);
					uvs.Add(BRUV);
					uvs.Add(TRUV);
					uvs.Add(TLUV);
					break;
				case GenerationMethodType.Font:
					 FontUVProvider.instance.AddUVs(uvs);
					break;
				}
	
				// The two triangles share the first and third corners; with startIndex 8 they are
				// 8,9,10 and 8,10,11.
				triangles.Add(startIndex);
				triangles.Add(startIndex+1);
				triangles.Add(startIndex+2);
				triangles.Add(startIndex);
				triangles.Add(startIndex+2);
				triangles.Add(startIndex+3);
			}
       
        	CreateLevel(numLevel-1);
        	// Restores the parent quad so the next transformation starts from the same input.
        	current = c;
    	}
	}
	
	
	public void ClearMesh() {
		mesh.Clear();
		
	}
}
