using UnityEngine;

public class ModifyProjection : MonoBehaviour {
	
	public Matrix4x4 proj;
	public float zoom = 1f;
	public float moveX;
	public float moveY;
	public int iix, iiy;
	public Matrix4x4 mm;
	
	// Use this for initialization
	void Start () 
	{
		// The base matrix is captured once, so later camera changes such as a new aspect ratio are
		// not reflected.
		proj = camera.projectionMatrix;
	}
	
	// Update is called once per frame
	void Update () {
		mm = proj;
		// Elements 0 and 5 scale x and y, and elements 8 and 9 shift the projection centre. Zoom
		// must not be zero.
		mm[0]*=1f/zoom;
		mm[5]*=1f/zoom;
		mm[8]+=moveX/zoom;
		mm[9]+=moveY/zoom;
		camera.projectionMatrix=mm;
	}
}
