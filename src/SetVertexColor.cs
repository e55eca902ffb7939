using UnityEngine;

public class SetVertexColor : MonoBehaviour {
	public Color color;

	void Start () {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		// Mesh.colors returns a copy, so it is assigned back below.
		Color[] colors = mesh.colors;
		for(int i=0;i<colors.Length;i++)
			colors[i] = color;
		
		mesh.colors = colors;
	}
}
