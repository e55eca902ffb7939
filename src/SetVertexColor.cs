using UnityEngine;

public class SetVertexColor : MonoBehaviour {
	public Color color;

	void Start () {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		// One colour a vertex, also for a mesh that has no colours yet.
		Color[] colors = new Color[mesh.vertexCount];
		for(int i=0;i<colors.Length;i++)
			colors[i] = color;
		
		mesh.colors = colors;
	}
}
