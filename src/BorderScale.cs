/*
 * Pushes the four border vertices (4 to 7) of a quad mesh out from the base vertices 0 to 3, so
 * the border keeps a width that follows camera height and can be widened while highlighted. Start
 * caches the vertices and uv. Update derives per-axis scale and rewrites the border vertices only
 * when x scale changed or `updated` was cleared. ChangeColor swaps all-black or all-blue vertex
 * colours and starts or stops the scale animation. The colour arrays hold eight entries, so the
 * mesh is expected to have eight vertices.
 */
using UnityEngine;
using System.Collections;

public class BorderScale : MonoBehaviour {

	public float scale = 1f;
	public static float globalScale = 1f;
	public MeshFilter filter;
	public bool useSharedMesh = true;
	public bool dynamicScale = true;
	public static float factor = 400;
	private bool changeColors = true;
	public float localScaleX = 1f;
	public float localScaleY = 1f;
		
	private Mesh m;
	private Vector3[] vs;
	private Vector2[] uv;
	private static Color[] csBlack, csBlue;
	public static Color BLACK = new Color(0f,0f,0f,1f);
	public static Color BLUE = new Color(0f,0.6f,0.8f,1f);
	private Color[] colors;
	private Transform camTransform;
	private Transform t;
	private float lastScale;
	private bool updated;
	
	/// <summary>
	/// Both arrays are static and shared by every instance, so ChangeColor hands the same array to
	/// each mesh.
	/// </summary>
	static BorderScale() {
		csBlack = new Color[8];
		csBlue = new Color[8];
		for(int i=0;i<csBlack.Length;i++) {
			csBlack[i] = BLACK;
			csBlue[i] = BLUE;
		}
	}
	
	void Start() {
		if(filter == null) filter = GetComponent<MeshFilter>();
		// With useSharedMesh, vertex edits reach every renderer using that mesh asset;
		// `filter.mesh` gives this object its own copy.
		m = useSharedMesh?filter.sharedMesh:filter.mesh;
		vs = m.vertices;
		uv = m.uv;
		// Needs `m`, so it must follow the lines above; it also resets scale to 1 and forces a
		// vertex rebuild.
		ChangeColor(false);
	}
	
	void OnEnable() {
		if(camTransform == null)
			camTransform = Camera.main.transform;
		if(t==null)
			t = transform;
	}
	
	void Update() {
		if(dynamicScale) {
			// Example: camera y 400, factor 400, lossyScale.x 2, globalScale 1 gives localScaleX
			// 0.5, cancelling the object's own scale.
			float d = camTransform.position.y / factor;
			Vector3 s = t.lossyScale;
			localScaleX = d/s.x*globalScale;
			localScaleY = d/s.y*globalScale;
		}
		// Only the x scale is compared, so a change in localScaleY alone does not rebuild the
		// vertices.
		if(lastScale - localScaleX > 0.0001f || lastScale - localScaleX < -0.0001f)
			updated = false;
		if(!updated) {
			updated = true;
			// Offset is (uv.x - 0.5, 0.5 - uv.y) times the axis scales, negated by scale: uv (1,0)
			// with all scales 1 adds (-0.5, -0.5, 0).
			vs[4] = vs[2] + new Vector3((uv[4].x-0.5f)*localScaleX,(-uv[4].y+0.5f)*localScaleY,0f)*-scale;
			vs[5] = vs[0] + new Vector3((uv[5].x-0.5f)*localScaleX,(-uv[5].y+0.5f)*localScaleY,0f)*-scale;
			vs[6] = vs[1] + new Vector3((uv[6].x-0.5f)*localScaleX,(-uv[6].y+0.5f)*localScaleY,0f)*-scale;
			vs[7] = vs[3] + new Vector3((uv[7].x-0.5f)*localScaleX,(-uv[7].y+0.5f)*localScaleY,0f)*-scale;
			
			// Assigning the array back is what updates the mesh; editing `vs` alone does not.
			m.vertices = vs;		
		}
		lastScale = localScaleX;
	}
	
	public void ChangeColor(bool colorize) {
		m.colors = colorize?csBlue:csBlack;
		if(colorize) {
			StartCoroutine(ChangeScale(5f));
		}
		else {
			// Stops a running ChangeScale so it cannot overwrite the reset to 1.
			StopAllCoroutines();
			scale = 1f;
		}
		updated = false;
	}
	/// <summary>
	/// Lerps scale from its current value to target over 0.1 s of Time.time, clearing `updated`
	/// each frame so Update rebuilds, then sets target exactly.
	/// </summary>
	IEnumerator ChangeScale(float target) {
		float startTime = Time.time;
		float startScale = scale;
		float k = 0f;
		float span = 0.1f;
		while(k < 1f) {
			k = (Time.time-startTime)/span;
			scale = Mathf.Lerp(startScale,target,k);
			updated = false;
			yield return null;
		}
		scale = target;
	}

}
